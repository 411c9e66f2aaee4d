/*
 * Tests BinaryFile.CopyFile: copying in buffer-sized blocks with progress reports, failing on a
 * missing source, emptying the target for an empty source, and stopping when the progress handler
 * cancels.
 */
using System.IO;
using ValriRen.Utilities.File;
using Xunit;

namespace Tests.ValriRen
{
    public class BinaryFileTests
    {
        [Fact]
        public void CopyFileCopiesInBlocksAndReportsProgress()
        {
            string source = Path.GetTempFileName(), target = Path.GetTempFileName();
            // 20000 bytes in 8000-byte blocks give 8000, 16000 and 20000 bytes sent, reported as
            // 40, 80 and 100 percent.
            byte[] data = new byte[20000];
            new System.Random(1).NextBytes(data);
            File.WriteAllBytes(source, data);
            BinaryFile file = new BinaryFile { BufferSize = 8000 };
            var percents = new System.Collections.Generic.List<int>();
            file.CopyProgress += (int percent, long size, long sent, byte[] buffer, ref bool cancel) => percents.Add(percent);

            Assert.True(file.CopyFile(source, target, true));

            Assert.Equal(new[] { 40, 80, 100 }, percents);
            Assert.Equal(data, File.ReadAllBytes(target));
            File.Delete(source);
            File.Delete(target);
        }

        [Fact]
        public void CopyFileFailsForAMissingSourceAndEmptiesTheTargetForAnEmptyOne()
        {
            string source = Path.GetTempFileName(), target = Path.GetTempFileName();
            File.WriteAllText(target, "old");
            BinaryFile file = new BinaryFile();

            // A missing source fails with an error message. An empty source then succeeds and cuts
            // the target, which held "old", to zero bytes.
            Assert.False(file.CopyFile(source + ".missing", target, true));
            Assert.NotEmpty(file.ErrorMessage);
            Assert.True(file.CopyFile(source, target, true));
            Assert.Equal(0, new FileInfo(target).Length);
            File.Delete(source);
            File.Delete(target);
        }

        [Fact]
        public void CopyFileStopsWhenProgressCancels()
        {
            string source = Path.GetTempFileName(), target = Path.GetTempFileName();
            File.WriteAllBytes(source, new byte[20000]);
            BinaryFile file = new BinaryFile { BufferSize = 8000 };
            // Cancelling at the first report still leaves the first 8000-byte block in the target,
            // and CopyFile returns false with a message.
            file.CopyProgress += (int percent, long size, long sent, byte[] buffer, ref bool cancel) => cancel = true;

            Assert.False(file.CopyFile(source, target, true));

            Assert.Equal(8000, new FileInfo(target).Length);
            Assert.NotEmpty(file.ErrorMessage);
            File.Delete(source);
            File.Delete(target);
        }
    }
}
