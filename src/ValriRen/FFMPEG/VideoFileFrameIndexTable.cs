/*
 * Holds the per-frame timestamp index of one video (frame count, duration, frame rate, camera
 * number, format version, bookmarks and string key/value data) and converts it to and from a flat
 * string array, a byte array and a VideoFile.idx file in a folder. Every export path goes through
 * ToStringArray, so a table that fails Validate is never serialized. Every import path ends in
 * FromStringArray, which rebuilds the fields and then runs Validate again. The string array holds
 * ten reserved header slots followed by one timestamp per frame, and ETX and STX control
 * characters separate bookmarks and extended-data entries inside the header slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;
using ValriRen.Utilities.XML.Binary;

namespace ValriRen.FFMPEG
{    
    public class VideoFileFrameIndexTable
    {
        /// <summary>
        /// Written into header slot 4. On read, any version above 1 means slot 6 holds extended
        /// data.
        /// </summary>
        private const int INDEX_VERSION = 2;
        /// <summary>
        /// Its 17-character length is also the exact length _TryParseDataTime requires of each
        /// stored timestamp.
        /// </summary>
        private const string DATETIME_FORMAT = "yyyyMMddHHmmssfff";
        private const string INDEX_FILENAME = "VideoFile.idx";

        //store ETX delimited
        private string _record_delimiter = Encoding.ASCII.GetString(new byte[] { 0x03 }); //ETX End of Text
        /// <summary>
        /// Timestamps start at this array position. Slots 0 to 6 carry header values, and
        /// ToStringArray leaves slots 7 to 9 null.
        /// </summary>
        private int _reserved_header_info_count = 10;

        //Key info storage
        public int TotalFrames { get; set; }
        public decimal DurationInSeconds { get; set; }
        public int FPS { get; set; }
        public int CameraNumber { get; set; }
        public int IndexVersion { get; set; }
        /// <summary>
        /// Holds one entry per frame, and Validate requires its count to equal TotalFrames.
        /// </summary>
        public List<DateTime> TimeIndex { get; set; }
        public Dictionary<string, string> ExtendedData { get; set; }

        //Extended data storage : key value pair
        private char[] _extendeddata_delimiter_key = new char[] { (char)0x02 }; //STX Start of Text
        /// <summary>
        /// Base64 text never contains STX or ETX, so these separators cannot appear inside an
        /// encoded key or value.
        /// </summary>
        private char[] _extendeddata_delimiter_entry = new char[] { (char)0x03 }; //ETX End of Text

        //Bookmarks
        private string[] _bookmarks = new string[0];

        #region Initialization

        public VideoFileFrameIndexTable()
        {
            TimeIndex = new List<DateTime>();
            IndexVersion = INDEX_VERSION;
            ExtendedData = new Dictionary<string, string>();
        }        
        #endregion
        #region Bookmarking

        /// <summary>
        /// Replaces the held bookmarks rather than adding to them, using the ToString text of each
        /// item; a null item throws NullReferenceException.
        /// </summary>
        public void AddBookmarks(IList bookmark_list)
        {
            _bookmarks = new string[bookmark_list.Count];
            for (int i = 0; i < bookmark_list.Count; i++)
            {
                _bookmarks[i] = bookmark_list[i].ToString();
            }
        }

        /// <summary>
        /// Returns the held array itself, so changes the caller makes to it change what the next
        /// save writes.
        /// </summary>
        public string[] GetBookmarks()
        {
            return _bookmarks;
        }
        #endregion
        #region File Level

        /// <summary>
        /// Requires positive counts, one timestamp per frame, and a duration equal to TotalFrames /
        /// FPS in exact decimal arithmetic. For example, 300 frames at 30 FPS pass only with a
        /// DurationInSeconds of exactly 10.
        /// </summary>
        public bool Validate()
        {
            bool success = false;

            if (TotalFrames > 0 && DurationInSeconds > 0 && FPS > 0 && TimeIndex.Count > 0)
            {
                if (TotalFrames == TimeIndex.Count)
                {
                    if (DurationInSeconds == ((decimal)TotalFrames / (decimal)FPS))
                    {
                        success = true;
                    }
                }
            }

            return success;
        }
        #endregion
        #region Bytearray

        /// <summary>
        /// An invalid table returns false with an empty array, and Serialize is never reached.
        /// </summary>
        public bool ToByteArray(out byte[] data)
        {
            bool success = false;
            string[] sindex = new string[0];
            data = new byte[0];

            success = ToStringArray(out sindex);

            if (success)
            {
                Serialize serializer = new Serialize();
                data = serializer.ToArray(sindex);
            }

            return success;
        }

        /// <summary>
        /// An empty array returns false without deserializing. The deserialized object must be a
        /// string[], or the cast throws.
        /// </summary>
        public bool FromByteArray(byte[] data)
        {
            bool success = false;

            if (data.Length > 0)
            {
                Serialize serializer = new Serialize();
                string[] sindex = (string[])serializer.FromArray(data);
                success = FromStringArray(sindex);
            }

            return success;
        }

        #endregion
        #region Disk

        /// <summary>
        /// Always writes to the fixed name VideoFile.idx inside folder, so every table saved to the
        /// same folder uses the same file.
        /// </summary>
        public bool Save(string folder)
        {
            bool success = false;

            byte[] data = new byte[0];
            if (ToByteArray(out data))
            {
                Serialize serializer = new Serialize();
                success = serializer.ToDisk(Path.Combine(folder, INDEX_FILENAME), data, true);
            }

            return success;
        }

        public bool Load(string folder)
        {
            bool success = false;

            Serialize serializer = new Serialize();

            // FromDisk's result must be a byte array; anything else makes the cast below throw
            // InvalidCastException.
            object data = serializer.FromDisk(Path.Combine(folder, INDEX_FILENAME));

            if (data != null)
            {
                success = FromByteArray((byte[])data);
            }

            return success;
        }

        #endregion
        #region String array

        public bool ToStringArray(out string[] sindex)
        {
            bool success = false;
            sindex = new string[0];

            if (Validate())
            {
                // The array size is the header plus the frames. For example, 3 frames give a
                // 13-element array with timestamps at positions 10, 11 and 12.
                sindex = new string[_reserved_header_info_count + TimeIndex.Count];

                sindex[0] = TotalFrames.ToString();
                // Written and read back with the invariant culture's decimal point, so a file
                // loads under any culture.
                sindex[1] = DurationInSeconds.ToString(CultureInfo.InvariantCulture);
                sindex[2] = FPS.ToString();
                sindex[3] = CameraNumber.ToString();
                sindex[4] = IndexVersion.ToString();
                sindex[5] = _FlattenBookmarks();
                sindex[6] = _FlattenExtendedData();

                for (int i = 0; i < TimeIndex.Count; i++)
                {
                    // Timestamps are stored to the millisecond as 17 digits of the Gregorian
                    // calendar, e.g. 20240102030405123; finer ticks are dropped on save.
                    sindex[_reserved_header_info_count + i] = TimeIndex[i].ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture);
                }

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Each bookmark is followed by an ETX, so the bookmarks "a" and "b" become a, ETX, b, ETX.
        /// </summary>
        private string _FlattenBookmarks()
        {
            StringBuilder sb = new StringBuilder(string.Empty);

            for (int i = 0; i < _bookmarks.Length; i++)
            {
                sb.Append(_bookmarks[i] + _record_delimiter);
            }

            return sb.ToString();
        }

        private void _ParseBookmarks(string flat_bookmarks)
        {
            _bookmarks = new string[0];

            if (!string.IsNullOrEmpty(flat_bookmarks))
            {
                // RemoveEmptyEntries drops the empty piece after the final ETX, and it also drops
                // any bookmark that was saved as an empty string.
                _bookmarks = flat_bookmarks.Split(new string[] { _record_delimiter }, StringSplitOptions.RemoveEmptyEntries);
            }
        }


        /// <summary>
        /// Produces entries of the form base64(key), STX, base64(value), joined by ETX with no
        /// trailing separator. For example, key "a" with an empty value gives "YQ==" followed by
        /// STX and nothing more.
        /// </summary>
        private string _FlattenExtendedData()
        {
            string flat_data = string.Empty;
            List<string> empties = new List<string>();

            //Prepare for dictionary iteration
            foreach (string key in ExtendedData.Keys)
            {
                // Null values are replaced with empty strings before encoding, because
                // Encoding.GetBytes throws on a null string. The replacements are applied after
                // this loop instead of during the key enumeration, and they change the stored
                // dictionary itself.
                if (ExtendedData[key] == null)
                {
                    empties.Add(key);
                }
            }

            for (int i = 0; i < empties.Count; i++)
            {
                ExtendedData[empties[i]] = string.Empty;
            }

            foreach (string key in ExtendedData.Keys)
            {
                if (!string.IsNullOrEmpty(flat_data))
                {
                    flat_data += _extendeddata_delimiter_entry[0].ToString();
                }

                string enc_key = Convert.ToBase64String(Encoding.ASCII.GetBytes(key));
                string enc_value = Convert.ToBase64String(Encoding.ASCII.GetBytes(ExtendedData[key]));

                flat_data += enc_key + _extendeddata_delimiter_key[0].ToString() + enc_value;
            }

            return flat_data;
        }

        private void _ParseExtendedData(string flat_extendeddata)
        {
            // Entries are added to, or overwrite, what ExtendedData already holds, since it is not
            // cleared first. An empty string splits into one empty piece, which has no STX and so
            // ends the loop at once.
            string[] split_data = flat_extendeddata.Split(_extendeddata_delimiter_entry);

            for (int i = 0; i < split_data.Length; i++)
            {
                string[] keyval = split_data[i].Split(_extendeddata_delimiter_key);

                if (keyval.Length == 2)
                {
                    // Invalid base64 makes FromBase64String throw FormatException, and it is not
                    // caught here.
                    string key = Encoding.ASCII.GetString(Convert.FromBase64String(keyval[0]));
                    string value = Encoding.ASCII.GetString(Convert.FromBase64String(keyval[1]));

                    // Entries with an empty key are skipped.
                    if (!string.IsNullOrEmpty(key))
                    {
                        ExtendedData[key] = value;
                    }
                }
                else
                {
                    // Parsing stops at the first entry that lacks exactly one STX, and every later
                    // entry is ignored.
                    break;
                }
            }
        }

        public bool FromStringArray(string[] sindex)
        {
            bool success = false;

            if (sindex != null)
            {
                // At least one timestamp slot must follow the ten header slots; otherwise false is
                // returned and no field is changed.
                if (sindex.Length > _reserved_header_info_count)
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on malformed header text, so a
                    // bad header raises an exception instead of returning false. Fields assigned
                    // before the failure keep their new values.
                    TotalFrames = Convert.ToInt32(sindex[0]);
                    DurationInSeconds = Convert.ToDecimal(sindex[1], CultureInfo.InvariantCulture);
                    FPS = Convert.ToInt32(sindex[2]);
                    CameraNumber = Convert.ToInt32(sindex[3]);

                    IndexVersion = Convert.ToInt32(sindex[4]);

                    _ParseBookmarks(sindex[5]);

                    // Version 1 data has no extended-data slot, so slot 6 is not read for it.
                    if (IndexVersion > 1)
                    {
                        _ParseExtendedData(sindex[6]);
                    }

                    // Reads TotalFrames timestamps in place of any held before. If the header claims
                    // more frames than the array holds, indexing past the end throws rather than
                    // returning false.
                    TimeIndex.Clear();
                    // With a TotalFrames of zero or less the loop does not run, success stays
                    // false, and the call returns false.
                    for (int i = 0; i < TotalFrames; i++)
                    {
                        DateTime pts = DateTime.MinValue;
                        // Stops at the first unparseable timestamp.
                        success = _TryParseDataTime(sindex[i + _reserved_header_info_count], out pts);

                        if (success)
                        {
                            TimeIndex.Add(pts);
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Reaching here with success true means all TotalFrames timestamps parsed.
                    // Validate then checks them against the header values read above.
                    if (success)
                    {
                        success = Validate();
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Parses the fixed yyyyMMddHHmmssfff layout by character position instead of with a
        /// culture-aware parser. A wrong length returns false. Non-numeric text or an out-of-range
        /// field, such as month 13, makes Convert or the DateTime constructor throw; that is caught
        /// and also yields false. The result has DateTimeKind.Unspecified.
        /// </summary>
        private bool _TryParseDataTime(string sdatetime, out DateTime datetime)
        {
            bool success = false;
            datetime = new DateTime();

            if (sdatetime.Length == DATETIME_FORMAT.Length)
            {
                //yyyyMMddHHmmssfff
                try
                {
                    datetime = new DateTime(Convert.ToInt32(sdatetime.Substring(0, 4)), //Year
                                            Convert.ToInt32(sdatetime.Substring(4, 2)), //Month
                                            Convert.ToInt32(sdatetime.Substring(6, 2)), //Day
                                            Convert.ToInt32(sdatetime.Substring(8, 2)), //Hours
                                            Convert.ToInt32(sdatetime.Substring(10, 2)), //Mins
                                            Convert.ToInt32(sdatetime.Substring(12, 2)), //Seconds
                                            Convert.ToInt32(sdatetime.Substring(14, 3)));//ms

                    success = true;
                }
                catch (Exception)
                {
                }
            }

            return success;
        }
        #endregion
    }
}
