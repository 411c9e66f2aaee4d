using System;
using System.IO;

namespace Tests.ValriRen
{
    /// <summary>
    /// Points the user's application data folder (XDG_DATA_HOME under Mono) at a new temp folder,
    /// and removes it afterwards.
    /// </summary>
    sealed class TempUserFolder : IDisposable
    {
        readonly string _previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public TempUserFolder()
        {
            Directory.CreateDirectory(Path);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previous);
            Directory.Delete(Path, true);
        }
    }
}
