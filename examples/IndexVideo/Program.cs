/*
 * Builds a frame index from the command line, one timestamp per frame spaced a fixed number of
 * seconds after the first, and appends it to the video; it exits 2 on a wrong argument count, 1
 * when the append fails and 0 on success.
 */
using System;
using System.Globalization;
using ValriRen.FFMPEG;

namespace IndexVideo
{
    /// <summary>
    /// Appends a frame index to a video: IndexVideo video frames fps first-frame-time seconds-between-frames
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.Error.WriteLine("usage: IndexVideo <video> <frames> <fps> <first frame time, e.g. 2024-01-31T23:58:00> <seconds between frames>");
                return 2;
            }
            VideoFileFrameIndexTable index = new VideoFileFrameIndexTable();
            index.TotalFrames = int.Parse(args[1]);
            index.FPS = int.Parse(args[2]);
            // The cast keeps the division from being integer division: 100 frames at 30 fps gives
            // 3.333… seconds, not 3. An fps of 0 throws here.
            index.DurationInSeconds = (decimal)index.TotalFrames / index.FPS;
            DateTime first = DateTime.Parse(args[3], CultureInfo.InvariantCulture);
            double step = double.Parse(args[4], CultureInfo.InvariantCulture);
            for (int i = 0; i < index.TotalFrames; i++)
            {
                // Frame i gets first + i × step seconds, so with a step of 0.5, frame 4 falls two
                // seconds after the first.
                index.TimeIndex.Add(first.AddSeconds(i * step));
            }
            if (!new VideoFileIndexer().AppendIndex(args[0], index))
            {
                Console.Error.WriteLine("The index could not be appended to " + args[0]);
                return 1;
            }
            Console.WriteLine("Indexed " + index.TotalFrames + " frames, " + first + " to " + index.TimeIndex[index.TotalFrames - 1]);
            return 0;
        }
    }
}
