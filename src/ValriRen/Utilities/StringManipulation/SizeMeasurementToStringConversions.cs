/*
 * Formats a duration in seconds, or a byte count, as short readable text; every method is static
 * and keeps no state. The duration form names one largest unit plus one remainder unit, and the
 * byte forms scale by 1024 and truncate rather than round.
 */
using System;

namespace ValriRen.Utilities.StringManipulation
{
    public class SizeMeasurementToStringConversions
    {
        public static string SecondsToString(int seconds, string[] descriptors)
        {
            // An array that is not exactly four long is ignored and the defaults below are used;
            // entries are read in seconds, minutes, hours, days order.
            if (descriptors != null)
            {
                if (descriptors.Length != 4)
                {
                    descriptors = null;
                }
            }

            if (descriptors == null)
            {
                descriptors = new string[4];
                descriptors[0] = "Seconds";
                descriptors[1] = "Minutes";
                descriptors[2] = "Hours";
                descriptors[3] = "Days";
            }

            string returnvalue = "";

            if (seconds < 60)
            {
                returnvalue = string.Format("{0} {1}", seconds, descriptors[0]);
            }
            else
            {
                int seconds_remaining;
                int time_value = System.Math.DivRem(seconds, 60, out seconds_remaining);

                string time_descriptor = descriptors[1];    // default to minutes.
                string seconds_descriptor = descriptors[0];

                // Each further step divides the previous quotient and overwrites the remainder, so
                // only the next smaller unit survives: 3725 gives 62 minutes and 5, then 1 hour
                // and 2, printed as "1 Hours and 2 Minutes", with the seconds dropped.
                if (time_value >= 60)
                {
                    time_descriptor = descriptors[2];
                    seconds_descriptor = descriptors[1];
                    time_value = System.Math.DivRem(time_value, 60, out seconds_remaining);

                    if (time_value >= 24)
                    {
                        time_descriptor = descriptors[3];
                        seconds_descriptor = descriptors[2];
                        time_value = System.Math.DivRem(time_value, 24, out seconds_remaining);
                    }

                }

                returnvalue = string.Format("{0} {1} and {2} {3}", time_value, time_descriptor, seconds_remaining, seconds_descriptor);
            }

            return returnvalue;
        }

        public static string FileSizeToStringKB(long fileSize)
        {
            // Rounds up to whole KB with the current culture's group separators, so 1 byte gives
            // "1 KB" and 0 gives "0 KB".
            return string.Format("{0:n0} KB", System.Math.Ceiling(((double)fileSize) / 1024));
        }

        public static string FileSizeToString(long fileSize)
        {
            string suffix;
            if (fileSize < 1024)
            {
                suffix = string.Format("{0} bytes", fileSize);
            }
            else
            {
                double dfs = fileSize;
                dfs = dfs / 1024;
                suffix = "KB";
                // Moves to the next unit at 1000, not 1024, after flooring: 1,500,000 bytes is
                // 1464.8 KB, floored to 1464, then divided to 1.4297 MB.
                if (dfs >= 1000)
                {
                    dfs = System.Math.Floor(dfs);
                    dfs = dfs / 1024;
                    suffix = "MB";
                }
                if (dfs >= 1000)
                {
                    dfs = System.Math.Floor(dfs);
                    dfs = dfs / 1024;
                    suffix = "GB";
                }
                if (dfs >= 1000)
                {
                    dfs = System.Math.Floor(dfs);
                    dfs = dfs / 1024;
                    suffix = "TB";
                }

                //Two significant places only
                if (dfs < 10)
                {
                    // Truncates to at most three significant digits, so 1.4297 MB prints "1.42 MB"
                    // and exactly 1000 KB prints "0.97 MB".
                    dfs = System.Math.Floor(dfs * 100) / 100.0;
                    suffix = string.Format("{0:f2} {1}", dfs, suffix);
                }
                else if (dfs < 100)
                {
                    dfs = System.Math.Floor(dfs * 10) / 10.0;
                    suffix = string.Format("{0:f1} {1}", dfs, suffix);
                }
                else
                {
                    dfs = System.Math.Floor(dfs);
                    suffix = string.Format("{0:f0} {1}", dfs, suffix);
                }
            }

            return suffix;
        }
    }
}
