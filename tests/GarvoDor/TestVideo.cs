using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ValriRen.FFMPEG;

namespace Tests.GarvoDor
{
    /// <summary>
    /// A 320x240 video of 100 frames at 10 FPS made with ffmpeg's testsrc, indexed as one frame
    /// every 3 seconds from Jan 31 2024 23:58:00, so its recording crosses a month end.
    /// </summary>
    static class TestVideo
    {
        public static readonly DateTime First = new DateTime(2024, 1, 31, 23, 58, 0);
        public const int Frames = 100;

        public static string Make(bool indexed = true)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mp4");
            Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -f lavfi -i testsrc=duration=10:size=320x240:rate=10 -pix_fmt yuv420p \"" + file + "\"") { UseShellExecute = false });
            p.WaitForExit();
            if (indexed)
            {
                VideoFileFrameIndexTable index = new VideoFileFrameIndexTable { TotalFrames = Frames, FPS = 10, DurationInSeconds = 10 };
                for (int i = 0; i < Frames; i++)
                {
                    index.TimeIndex.Add(First.AddSeconds(3 * i));
                }
                new VideoFileIndexer().AppendIndex(file, index);
            }
            return file;
        }

        /// <summary>Runs the message loop until the condition holds or ten seconds pass.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }
    }
}
