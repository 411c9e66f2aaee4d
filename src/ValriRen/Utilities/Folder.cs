using System;
using System.IO;

namespace ValriRen.Utilities
{
    /// <summary>
    /// Helper for Folders
    /// </summary>
    public class Folder
    {
        /// <summary>
        /// Returns a recommended location to store the application settings for the current user
        /// </summary>
        /// <returns>A fully qualified path to a folder on the local machine</returns>
        public static string GetApplicationSettingsFolder()
        {
            // Per-user, per-machine application data folder. It is not roamed, unlike
            // ApplicationData.
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }

        /// <summary>
        /// Replaces system variables to their real values
        /// </summary>
        /// <param name="system_var"></param>
        /// <returns></returns>
        public static string ReplaceSystemVariables(string system_var)
        {
            // Null or empty input is returned unchanged. Text with no %, \ or / is treated as a
            // plain name and also returned unchanged.
            if (!string.IsNullOrEmpty(system_var))
                if (system_var.Contains("%") || system_var.Contains("\\") || system_var.Contains("/"))
                {
                    // String.Replace is case-sensitive, so only these exact lower-case tokens are
                    // expanded.
                    system_var = system_var.Replace("%windows%", Environment.GetEnvironmentVariable("systemroot"));
                    system_var = system_var.Replace("%programfiles%", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
                    system_var = system_var.Replace("%appdata%", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                    system_var = system_var.Replace("%system32%", Environment.GetFolderPath(Environment.SpecialFolder.System));
                    system_var = system_var.Replace("%mydocuments%", Environment.GetFolderPath(Environment.SpecialFolder.Personal));

                    // Turns the result into an absolute path. Relative input resolves against the
                    // current directory.
                    system_var = Path.GetFullPath(system_var);
                }

            return system_var;
        }

        /// <summary>
        /// Returns whether a path resolves to a folder or not
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsFolder(string path)
        {
            bool ret_val = false;

            // Directory.Exists is already false for files and for missing paths. The attribute
            // check only runs for existing directories.
            if (Directory.Exists(path))
            {
                FileAttributes fa = System.IO.File.GetAttributes(path);
                if ((fa & FileAttributes.Directory) != 0)
                {
                    ret_val = true;
                }
            }

            return ret_val;
        }
    }
}
