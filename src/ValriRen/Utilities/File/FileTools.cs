/*
 * Replaces each character that the current platform forbids in file names with a replacement
 * character, by default an underscore. Null or empty input is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ValriRen.Utilities.File
{
    public static class FileTools
    {
        static public string RemoveInvalidFileNameChars(string filename)
        {
            return RemoveInvalidFileNameChars(filename, '_');
        }
        static public string RemoveInvalidFileNameChars(string filename, char replacement)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                char[] invalid_chars = Path.GetInvalidFileNameChars();
                List<char> invalid_list = new List<char>(invalid_chars);
                for (int i = 0; i < filename.Length; i++)
                {
                    if (invalid_list.Contains(filename[i]))
                    {
                        // Replace swaps every occurrence of that character at once, and the length
                        // stays the same, so the scan index stays valid. For example, "a:b:c"
                        // becomes "a_b_c" on the first match.
                        filename = filename.Replace(filename[i], replacement);
                    }
                }
            }
            return filename;
        }
    }
}
