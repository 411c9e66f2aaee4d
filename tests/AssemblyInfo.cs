using Xunit;

// The Windows Forms tests share one display and one message loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
