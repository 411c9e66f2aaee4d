/*
 * Tests two loggers. TextFileLogWriter appends one delimited line per entry, writes "No Title"
 * when the title is null, adds a timestamp only while AutoSaveDateTime is on, and returns false
 * without a usable file. DebugLogging writes a daily file in a per-application folder under the
 * user's data folder, and each line names the calling assembly and method. The second test wraps
 * its work in TempUserFolder so that folder resolves inside a throwaway directory.
 */
using System;
using System.IO;
using ValriRen.Utilities.Logging;
using Xunit;

namespace Tests.ValriRen
{
    public class LoggingTests
    {
        [Fact]
        public void TextFileLogAppendsDelimitedLines()
        {
            string file = Path.GetTempFileName();
            // With AutoSaveDateTime off the first two lines start with the title, so they can be
            // compared exactly.
            TextFileLogWriter log = new TextFileLogWriter { FileName = file, AutoSaveDateTime = false, Delimiter = ";" };
            Assert.True(log.AddEntry("Title", "first"));
            Assert.True(log.AddEntry(null, "second"));
            log.AutoSaveDateTime = true;
            Assert.True(log.AddEntry("T", "third"));

            string[] lines = File.ReadAllLines(file);
            // The writer puts a space after the ";" delimiter, which is why the expected text is
            // "Title; first".
            Assert.Equal("Title; first", lines[0]);
            Assert.Equal("No Title; second", lines[1]);
            // Once AutoSaveDateTime is on, a yyyy/MM/dd HH:mm:ss timestamp with four fraction
            // digits leads the line, followed by the same "; " separator.
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d\.\d{4}; T; third$", lines[2]);
            // A writer with no FileName set refuses the entry.
            Assert.False(new TextFileLogWriter().AddEntry("a", "b"));
            // A path that runs through an existing file cannot be opened, so AddEntry fails and
            // ErrorMessage starts with "File: ".
            log.FileName = Path.Combine(file, "no", "such");
            Assert.False(log.AddEntry("a", "b"));
            Assert.StartsWith("File: ", log.ErrorMessage);
            File.Delete(file);
        }

        [Fact]
        public void DebugLogWritesADailyFileInTheCallersFolder()
        {
            using (TempUserFolder user = new TempUserFolder())
            {
                DebugLogging debug = new DebugLogging { TextFileLoggingEnabled = true, LogFilePostfix = "run" };
                string folder = debug.GetThisApplicationsLoggingFolder();
                // The folder is "Debug Log Files" under the redirected data folder, then the name
                // of the test assembly.
                Assert.Equal(Path.Combine(user.Path, "Debug Log Files", "Tests.dll"), folder);

                debug.WriteToLog("hello");
                // The expected name is "DebugLog", the date as "yyyy MM dd", then LogFilePostfix
                // and ".log".
                string file = Path.Combine(folder, "DebugLog " + DateTime.Now.ToString("yyyy MM dd") + " run.log");
                string line = File.ReadAllLines(file)[0];
                Assert.Contains(", Tests.dll, ", line);
                Assert.Contains("DebugLogWritesADailyFileInTheCallersFolder", line);
                Assert.EndsWith("hello", line);

                // Asking a second time gives the same folder.
                Assert.Equal(folder, debug.GetThisApplicationsLoggingFolder());
                debug.DeleteThisApplicationsLogs();
                Assert.False(File.Exists(file));
            }
        }
    }
}
