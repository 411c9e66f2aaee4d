/*
 * Tests the video frame index. VideoFileFrameIndexTable holds frame count, FPS, duration, camera
 * number, one timestamp per frame, bookmarks and extended data. It validates these, converts them
 * to and from string arrays and bytes without depending on the current culture, and saves to a
 * folder. VideoFileIndexer appends, reads, replaces and strips such an index at the end of a file,
 * and gives back the original bytes exactly. FrameExtractor runs an ffmpeg executable to get one
 * frame as a Bitmap, and FFMPEGResource unpacks and deletes a bundled ffmpeg.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ValriRen.FFMPEG;
using Xunit;

namespace Tests.ValriRen
{
    public class VideoFileFrameIndexTableTests
    {
        /// <summary>
        /// Builds a valid table: timestamps one second apart from 2024-01-02 03:04:05.123, FPS 2,
        /// and a duration of frames/2, so 3 frames give 1.5 seconds.
        /// </summary>
        internal static VideoFileFrameIndexTable Table(int frames = 3)
        {
            VideoFileFrameIndexTable table = new VideoFileFrameIndexTable { TotalFrames = frames, FPS = 2, DurationInSeconds = frames / 2m, CameraNumber = 4 };
            for (int i = 0; i < frames; i++)
            {
                table.TimeIndex.Add(new DateTime(2024, 1, 2, 3, 4, 5, 123).AddSeconds(i));
            }
            return table;
        }

        [Fact]
        public void SaveAndLoadKeepFramesBookmarksAndExtendedData()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            VideoFileFrameIndexTable table = Table();
            // The empty bookmark is dropped; only "first" and "second" come back.
            table.AddBookmarks(new List<string> { "first", "", "second" });
            table.ExtendedData["site"] = "gate";
            // A null extended value reads back as an empty string.
            table.ExtendedData["empty"] = null;

            Assert.True(table.Save(folder));
            Assert.True(File.Exists(Path.Combine(folder, "VideoFile.idx")));
            VideoFileFrameIndexTable read = new VideoFileFrameIndexTable();
            Assert.True(read.Load(folder));

            Assert.Equal(table.TimeIndex, read.TimeIndex);
            // A loaded table reports IndexVersion 2.
            Assert.Equal(new object[] { 3, 1.5m, 2, 4, 2 }, new object[] { read.TotalFrames, read.DurationInSeconds, read.FPS, read.CameraNumber, read.IndexVersion });
            Assert.Equal(new[] { "first", "second" }, read.GetBookmarks());
            Assert.Equal("gate", read.ExtendedData["site"]);
            Assert.Equal("", read.ExtendedData["empty"]);
            Assert.False(new VideoFileFrameIndexTable().Load(Path.Combine(folder, "missing")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ValidateWantsFramesTimesAndDurationToAgree()
        {
            Assert.True(Table().Validate());
            VideoFileFrameIndexTable table = Table();
            // The duration no longer equals frames divided by FPS (3/2 = 1.5), so validation
            // fails.
            table.DurationInSeconds = 1.6m;
            Assert.False(table.Validate());
            table = Table();
            // Two timestamps against a TotalFrames of 3 is invalid.
            table.TimeIndex.RemoveAt(0);
            Assert.False(table.Validate());
            Assert.False(new VideoFileFrameIndexTable().Validate());
            byte[] data;
            // An invalid table is not converted, and the out array is empty rather than null.
            Assert.False(new VideoFileFrameIndexTable().ToByteArray(out data));
            Assert.Empty(data);
        }

        [Fact]
        public void StringArrayHasTenHeaderSlotsAndRejectsBadTimestamps()
        {
            string[] text;
            Assert.True(Table().ToStringArray(out text));
            // There are 10 header slots and then one line per frame: 10 + 3 = 13. Timestamps are
            // written as yyyyMMddHHmmssfff.
            Assert.Equal(13, text.Length);
            Assert.Equal("20240102030405123", text[10]);

            Assert.True(new VideoFileFrameIndexTable().FromStringArray(text));
            // Month 13 is not a valid date, so the whole array is rejected.
            text[11] = "20241302030405123";
            Assert.False(new VideoFileFrameIndexTable().FromStringArray(text));
            // A header with no timestamps does not parse.
            Assert.False(new VideoFileFrameIndexTable().FromStringArray(text.Take(10).ToArray()));
            Assert.False(new VideoFileFrameIndexTable().FromByteArray(new byte[0]));
        }

        [Fact]
        public void AnIndexWrittenUnderOneCultureReadsTheSameUnderAnother()
        {
            // Thai dates count Buddhist years; German decimals have a comma.
            Func<string, string, VideoFileFrameIndexTable> write_and_read = (write, read) =>
            {
                // The culture is restored in finally so a failed assertion cannot leave it changed
                // for other tests.
                CultureInfo culture = CultureInfo.CurrentCulture;
                try
                {
                    byte[] data;
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(write);
                    Assert.True(Table().ToByteArray(out data));
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(read);
                    VideoFileFrameIndexTable table = new VideoFileFrameIndexTable();
                    Assert.True(table.FromByteArray(data));
                    return table;
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            };
            // Under th-TH both ways, the timestamps still match the Gregorian originals.
            Assert.Equal(Table().TimeIndex, write_and_read("th-TH", "th-TH").TimeIndex);
            // A duration written under de-DE still reads as 1.5 under en-US.
            Assert.Equal(1.5m, write_and_read("de-DE", "en-US").DurationInSeconds);
        }
    }

    public class VideoFileIndexerTests
    {
        [Fact]
        public void AppendExtractUpdateAndRemoveTheIndexAtTheEndOfAFile()
        {
            string file = Path.GetTempFileName();
            // 1000 bytes of a repeating 0-255 pattern, so any change to the data would show up.
            byte[] video = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(file, video);
            VideoFileIndexer indexer = new VideoFileIndexer();
            VideoFileFrameIndexTable index;

            Assert.True(indexer.AppendIndex(file, VideoFileFrameIndexTableTests.Table()));
            Assert.True(indexer.ExtractIndex(file, out index));
            Assert.Equal(3, index.TimeIndex.Count);

            index.AddBookmarks(new[] { "mark" });
            // UpdateIndex replaces the stored index in place, and the new bookmark reads back.
            Assert.True(indexer.UpdateIndex(file, index));
            Assert.True(indexer.ExtractIndex(file, out index));
            Assert.Equal(new[] { "mark" }, index.GetBookmarks());

            Assert.True(indexer.RemoveIndex(file));
            // After removal the file equals the original bytes exactly, which shows the index
            // lives only after the video data.
            Assert.Equal(video, File.ReadAllBytes(file));
            File.Delete(file);
        }

        [Fact]
        public void AFileWithoutAValidIndexIsLeftAlone()
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[10]);
            VideoFileIndexer indexer = new VideoFileIndexer();
            VideoFileFrameIndexTable index;

            Assert.False(indexer.ExtractIndex(file, out index));
            Assert.Null(index);
            Assert.False(indexer.RemoveIndex(file));
            // With no index present, updating fails, and appending an invalid table fails too; the
            // file stays at 10 bytes.
            Assert.False(indexer.UpdateIndex(file, VideoFileFrameIndexTableTests.Table()));
            Assert.False(indexer.AppendIndex(file, new VideoFileFrameIndexTable()));
            Assert.Equal(10, new FileInfo(file).Length);
            Assert.False(indexer.ExtractIndex(file + ".missing", out index));

            Assert.True(indexer.AppendIndex(file, VideoFileFrameIndexTableTests.Table()));
            using (FileStream stream = new FileStream(file, FileMode.Open))
            {
                // Position 10 is the first byte of the appended index, just after the 10 data
                // bytes, so overwriting it makes the index unreadable.
                stream.Position = 10;
                stream.WriteByte(0xFF);
            }
            Assert.False(indexer.ExtractIndex(file, out index));
            File.Delete(file);
        }

        [Fact]
        public void ALargeIndexComesBackWhole()
        {
            string file = Path.GetTempFileName();
            // A 20000-frame index checks that a large block is read back whole.
            VideoFileFrameIndexTable table = VideoFileFrameIndexTableTests.Table(20000);
            VideoFileIndexer indexer = new VideoFileIndexer();
            VideoFileFrameIndexTable index;

            Assert.True(indexer.AppendIndex(file, table));
            Assert.True(indexer.ExtractIndex(file, out index));
            Assert.Equal(table.TimeIndex, index.TimeIndex);
            File.Delete(file);
        }
    }

    public class FrameExtractorTests
    {
        [Fact]
        public void OneFrameOfAVideoComesBackAsABitmap()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mp4");
            // Uses ffmpeg to make a 2-second, 160x120, 10 fps test video.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ffmpeg", "-v error -f lavfi -i testsrc=duration=2:size=160x120:rate=10 -pix_fmt yuv420p " + file) { UseShellExecute = false }).WaitForExit();
            Bitmap bitmap;

            CultureInfo culture = CultureInfo.CurrentCulture;
            // The seek time 1.5 is passed while the culture is de-DE, and a frame still comes
            // back.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Assert.True(FrameExtractor.ExtractOneFrame("ffmpeg", file, 1.5m, out bitmap));
            Thread.CurrentThread.CurrentCulture = culture;
            Assert.Equal(new Size(160, 120), bitmap.Size);
            // A missing video returns false and sets the out bitmap to null.
            Assert.False(FrameExtractor.ExtractOneFrame("ffmpeg", file + ".missing", 0, out bitmap));
            Assert.Null(bitmap);
            File.Delete(file);
        }

        [Fact]
        public void MuchTextOnStandardErrorDoesNotStopTheFrame()
        {
            // Stands for an ffmpeg that logs more than a pipe holds before it writes the frame.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string frame = Path.Combine(folder, "frame.png"), script = Path.Combine(folder, "ffmpeg");
            new Bitmap(8, 6).Save(frame, System.Drawing.Imaging.ImageFormat.Png);
            // The script writes 300000 characters to standard error and then the PNG to standard
            // output.
            File.WriteAllText(script, "#!/bin/sh\nhead -c 300000 /dev/zero | tr '\\0' x >&2\ncat '" + frame + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            Bitmap bitmap = null;

            // Runs the extraction on a task with a 10-second limit, so a hang fails the test
            // instead of blocking it.
            System.Threading.Tasks.Task<bool> extract = System.Threading.Tasks.Task.Run(() => FrameExtractor.ExtractOneFrame(script, "video.mp4", 0, out bitmap));
            Assert.True(extract.Wait(10000));
            Assert.True(extract.Result);
            Assert.Equal(new Size(8, 6), bitmap.Size);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WithoutAnEmbeddedFFMPEGNothingIsUnpackedAndDeleteRemovesFileAndFolder()
        {
            string path;
            // With no embedded ffmpeg, extraction returns false and the path is an empty string.
            Assert.False(FFMPEGResource.ExtractFFMPEG(out path));
            Assert.Equal(string.Empty, path);

            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ffmpeg.exe"), "");
            // Deleting the executable also removes the folder that holds it.
            FFMPEGResource.DeleteFFMPEG(Path.Combine(folder, "ffmpeg.exe"));
            Assert.False(Directory.Exists(folder));
        }
    }
}
