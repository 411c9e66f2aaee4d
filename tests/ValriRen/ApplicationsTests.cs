using System.Diagnostics;
using System.IO;
using ValriRen.Utilities;
using ValriRen.Utilities.Applications;
using Xunit;

namespace Tests.ValriRen
{
    /// <summary>
    /// user32 does not exist here: only what runs without it is tested.
    /// </summary>
    public class ApplicationsTests
    {
        [Fact]
        public void OnlyTheFirstSingleApplicationCheckRuns()
        {
            // Another program that uses this library holds the library's name.
            using (new System.Threading.Mutex(true, "Global\\" + Path.GetFileName(typeof(SingleApplication).Assembly.Location)))
            {
                Assert.True(SingleApplication.Run());
                Assert.False(SingleApplication.Run());
            }
        }

        [Fact]
        public void ProcessesAreFoundByName()
        {
            Windows windows = new Windows();
            Process found;
            Process self = Process.GetCurrentProcess();
            Assert.True(windows.GetProcessByName(self.ProcessName, out found));
            Assert.Equal(self.ProcessName, found.ProcessName);
            Assert.False(windows.GetProcessByName("no-such-process-here", out found));
            Assert.Null(found);

            Assert.False(windows.InstanceExists());
            // A copy of sleep under this process's name stands for a second instance.
            string folder = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string twin = Path.Combine(folder, self.ProcessName);
            File.Copy("/bin/sleep", twin);
            using (Process other = Process.Start(twin, "5"))
            {
                Assert.True(windows.InstanceExists());
                other.Kill();
                other.WaitForExit();
            }
            Directory.Delete(folder, true);
        }
    }
}
