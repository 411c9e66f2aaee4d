/*
 * Pulls a single video frame out as a bitmap by running an ffmpeg executable and decoding the
 * image it writes to standard output. FFMPEGResource supplies that executable. It copies the first
 * embedded resource whose name contains "ffmpeg.exe" into a new, uniquely named folder under the
 * temp path and returns its path, which is then passed to ExtractOneFrame. DeleteFFMPEG takes the
 * same path and removes the file and then its folder. Every failure is reported through the
 * boolean result rather than thrown, except a failed image decode.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace ValriRen.FFMPEG
{
    public static class FrameExtractor
    {
        /// <summary>
        /// Returns true only when ffmpeg produced some output and it decoded into a bitmap.
        /// Otherwise the result is false and bitmap is null. The seek is placed before the input,
        /// and the output is one image2 frame sent to "-", which is standard output.
        /// </summary>
        public static bool ExtractOneFrame(string ffmpeg_exe_path, string video_filename, decimal seconds, out Bitmap bitmap)
        {

            bool success = false;
            bitmap = null;

            Process p = new Process();

            p.StartInfo.FileName = ffmpeg_exe_path;
            // The seconds are written with a point whatever the current culture, as ffmpeg reads
            // them.
            p.StartInfo.Arguments = "-ss " + seconds.ToString(CultureInfo.InvariantCulture) + " -i \"" + video_filename + "\" -vframes 1 -f image2 -";
            p.EnableRaisingEvents = false;
            // Shell execute must be off for the standard streams to be redirected.
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;

            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;

            // If the process does not start, nothing is read and the method returns false with a
            // null bitmap.
            if (p.Start())
            {

                StreamReader error_reader = p.StandardError;
                // Standard error is read while standard output is, so that ffmpeg never waits on a
                // full error pipe.
                System.Threading.Tasks.Task<string> error_text = error_reader.ReadToEndAsync();
                Stream standard_out_stream = p.StandardOutput.BaseStream;
                BinaryReader standard_out_binary_reader = new BinaryReader(standard_out_stream);

                MemoryStream binary_image_stream = new MemoryStream();

                try
                {
                    byte[] data = new byte[0];

                    // Reads until end of stream.
                    do
                    {
                        // ReadBytes returns an empty array only at the end of the stream, which
                        // ends the loop. Each chunk is appended as it arrives.
                        data = standard_out_binary_reader.ReadBytes(1024);
                        binary_image_stream.Write(data, 0, data.Length);
                    } while (data.Length > 0);
                }
                catch (Exception)
                {
                    success = false;
                    // A partial image is not decoded.
                    binary_image_stream = null;
                }
        
                standard_out_binary_reader.Close();
                standard_out_stream.Close();

             

                // The wait comes after all of standard output has been read, because waiting first
                // could stall once ffmpeg fills the pipe. Waiting on the error task afterwards
                // lets the error reader finish before it is closed.
                p.WaitForExit();
                error_text.Wait();
                p.Close();

                if (binary_image_stream != null)
                {
                    // An empty output, meaning ffmpeg wrote no frame, leaves success false.
                    if (binary_image_stream.Length > 0)
                    {
                        // The stream is rewound for decoding. The bitmap is a copy, because an
                        // image from a stream needs that stream open for its lifetime, and this
                        // one is closed right away.
                        binary_image_stream.Position = 0;
                        // FromStream throws when the bytes are not a readable image. Nothing here
                        // catches that, so the exception reaches the caller.
                        using (Image image = Image.FromStream(binary_image_stream))
                        {
                            bitmap = new Bitmap(image);
                        }
                        binary_image_stream.Close();
                        success = (bitmap != null);

                    }
                }
                error_reader.Close();
                
            }

            return success;

        }

    }
    public static class FFMPEGResource
    {
        /// <summary>
        /// Returns false with an empty path when no resource matches, or when the folder or the
        /// copy fails. path_to_exe is set only after the whole resource has been written.
        /// </summary>
        public static bool ExtractFFMPEG(out string path_to_exe)
        {
            path_to_exe = string.Empty;

            bool success = false;
            Assembly assembly = Assembly.GetExecutingAssembly();
            string[] resource_names = assembly.GetManifestResourceNames();

            foreach (var name in resource_names)
            {
                // The match is a case-insensitive substring test on the full manifest resource
                // name. Only the first match is used, because of the break below.
                if (name.ToLower().Contains("ffmpeg.exe"))
                {

                    // GetTempFileName creates an empty file with a unique name. The folder reuses
                    // that name without its extension, so each extraction gets its own folder.
                    string temp_file_name = System.IO.Path.GetTempFileName();
                    string directory_base = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(temp_file_name));

                    try
                    {
                        // Rebuilds the path of that placeholder file and deletes it. A failure
                        // here is ignored.
                        File.Delete(directory_base + Path.GetExtension(temp_file_name));
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        System.IO.Directory.CreateDirectory(directory_base);
                        // success becomes true only once the folder exists. The later steps depend
                        // on it.
                        success = true;
                    }
                    catch (Exception)
                    {
                    }
                    FileInfo file = null;
                    var path_name = string.Empty;
                    if (success)
                    {
                        // The file takes the full manifest resource name, which can include dotted
                        // prefixes, not just "ffmpeg.exe".
                        path_name = Path.Combine(directory_base, name);
                        file = new FileInfo(path_name);
                        if (file.Exists)
                        {
                            try
                            {
                                file.Delete();
                                success = true;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            success = true;
                        }
                    }
                    if (success)
                    {
                        //copy file to temp - use random temp directory, because file is called exactly the same as exe.

                        try
                        {
                            // Reset so that an exception anywhere in the copy leaves the result
                            // false and the path empty.
                            success = false;

                            using (var file_stream = file.OpenWrite())
                            {
                                int length;
                                const int size = 4096;
                                byte[] bytes = new byte[size];

                                using (Stream stream = assembly.GetManifestResourceStream(name))
                                {
                                    // Copies in 4096-byte blocks until Read returns 0 at the end
                                    // of the resource.
                                    while ((length = stream.Read(bytes, 0, size)) > 0)
                                    {
                                        file_stream.Write(bytes, 0, length);
                                    }
                                    file_stream.Close();
                                    stream.Close();

                                    success = true;
                                    path_to_exe = path_name;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Stops after the first matching resource, whatever the outcome.
                    break;
                }
            }

            return success;

        }
        /// <summary>
        /// The file is deleted before its folder, because Directory.Delete without recursion needs
        /// the folder to be empty. Any error, such as a missing path or a file still in use, is
        /// swallowed.
        /// </summary>
        public static void DeleteFFMPEG(string path_to_exe)
        {

            // clean up - delete ffmpeg

            try
            {
                File.Delete(path_to_exe);
                Directory.Delete(Path.GetDirectoryName(path_to_exe));
            }
            catch (Exception)
            {
            }
        }

    }
}
