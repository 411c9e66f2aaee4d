/*
 * Keeps an in-memory calendar of where images exist, as flags at four levels: month, day, hour per
 * camera, and minute. MonthTable files one ImageTable under each month and sends date queries to
 * it. ImageTable stores a Days entry per day of the month. Each Days entry holds a 24 by camera
 * grid of Hours, and each Hours holds 60 minute flags. Alongside the "has images" flags, each
 * level records whether it has been filled at all: assigning Enabled sets Cached, and assigning
 * Minutes sets MinutesCached, so callers can tell unknown data from empty data. Days are indexed
 * by Day - 1 and hours by the clock hour.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValriRen.Server.Bratelio.ClientUtilities
{
    [Serializable()]
    public class MonthTable
    {
        /// <summary>
        /// Keys are the first day of the month at midnight. For example, the 14th at 15:20 is
        /// stored under the 1st of that month at 00:00.
        /// </summary>
        private Dictionary<DateTime, ImageTable> _months = new Dictionary<DateTime, ImageTable>();
        #region properties
        #region Count
        public int Count
        {
            get
            {
                return _months.Count;
            }
        }
        #endregion
        #endregion
        #region constructors
        public MonthTable()
        {
        }
        #endregion
        #region helper functions
        private DateTime _ConvertToYearMonthKey(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }
        public void Add(DateTime date, ImageTable image_table)
        {
            date = _ConvertToYearMonthKey(date);
            // The indexer replaces any table already stored for that month.
            _months[date] = image_table;
        }
        public bool Exists(DateTime date)
        {
            return _months.ContainsKey(_ConvertToYearMonthKey(date));
        }
        public void Remove(DateTime date)
        {
            // Removing a month that is not stored does nothing.
            if (Exists(date))
            {
                _months.Remove(_ConvertToYearMonthKey(date));
            }
        }
        /// <summary>
        /// Returns false when the month is unknown. Otherwise it asks that month's table about the
        /// specific day.
        /// </summary>
        public bool HasImages(DateTime date)
        {
            bool has = false;

            if (Exists(date))
            {
                has = GetTable(date).DayHasImages(date);
            }

            return has;
        }
        /// <summary>
        /// Checks each calendar day from from through to, inclusive, and each day looks up its own
        /// month table. It stops at the first day with images. The result is false when from falls
        /// after to, or when the span exceeds 3650 days.
        /// </summary>
        public bool HasImages(DateTime from, DateTime to)
        {
            bool has = false;

            if (from.Date <= to.Date)
            {
                var diff = to.Date.Subtract(from.Date);
                double total_days = diff.TotalDays;

                if (total_days <= 3650)
                {
                    for (int d = 0; ; d++)
                    {
                        var date = from.Date.AddDays(d);
                        // The comparison is against to with its time kept. Midnight of to's own
                        // day is never later than to, so that day is always checked. For example,
                        // from the 3rd at 18:00 to the 5th at 09:00 checks the 3rd, 4th and 5th.
                        if (date > to)
                        {
                            break;
                        }
                        has = HasImages(date);
                        if (has)
                        {
                            break;
                        }
                    }
                }
            }

            return has;
        }
        /// <summary>
        /// Checks only whether every day slot of that month's table has been filled.
        /// </summary>
        public bool AreDaysCached(DateTime date)
        {
            bool cached = false;

            if (Exists(date))
            {
                cached = GetTable(date).AreDaysCached();
            }

            return cached;
        }
        public bool IsDayCached(DateTime date)
        {
            bool cached = false;

            if (Exists(date))
            {
                cached = GetTable(date).AreDaysCached(date);
            }

            return cached;
        }
        /// <summary>
        /// True only when, for every camera, all 24 hours of that day are marked cached. A table
        /// with zero cameras gives false.
        /// </summary>
        public bool AreHoursCached(DateTime date)
        {
            bool cached = false;

            if (Exists(date))
            {
                var max_cameras = GetTable(date).GetMaximumCameras();
                for (int c = 0; c < max_cameras; c++)
                {
                    cached = GetTable(date).AreHoursCached(date, c);
                    if (!cached)
                    {
                        break;
                    }
                }
            }

            return cached;
        }
        /// <summary>
        /// A camera number at or above the table's camera count gives false instead of reaching the
        /// table.
        /// </summary>
        public bool AreMinutesCached(DateTime date, int camera)
        {
            bool cached = false;

            if (Exists(date))
            {
                var max_cameras = GetTable(date).GetMaximumCameras();
                if (camera < max_cameras)
                {
                    cached = GetTable(date).AreMinutesCached(date, camera);
                }
            }

            return cached;
        }
        /// <summary>
        /// Returns null for an unknown month, which is why the methods above call Exists first.
        /// </summary>
        public ImageTable GetTable(DateTime date)
        {
            date = _ConvertToYearMonthKey(date);
            ImageTable table = null;

            if (Exists(date))
            {
                table = _months[date];
            }

            return table;
        }
        #endregion
    }
    [Serializable()]
    public class ImageTable
    {
        /// <summary>
        /// Enabled means the day has images. Cached records that Enabled has been assigned at least
        /// once. Hours is indexed [hour, camera].
        /// </summary>
        [Serializable()]
        private class Days
        {
            public bool Enabled
            {
                get
                {
                    return _Enabled;
                }
                set
                {
                    _Enabled = value;
                    Cached = true;
                }
            }
            public Hours[,] Hours { get; set; }
            public bool Cached { get; set; }
            private bool _Enabled = false;
            public Days()
            {
                Cached = false;
            }
        }
        /// <summary>
        /// Cached is set by any assignment to Enabled. MinutesCached is set by any assignment to
        /// Minutes.
        /// </summary>
        [Serializable()]
        private class Hours
        {
            private bool[] _Minutes;
            private bool _Enabled = false;
            public bool Enabled
            {
                get
                {
                    return _Enabled;
                }
                set
                {
                    _Enabled = value;
                    Cached = true;
                }
            }
            public bool[] Minutes
            {
                get
                {
                    return _Minutes;
                }
                set
                {
                    _Minutes = value;
                    MinutesCached = true;
                }
            }
            public bool Cached { get; set; }
            public bool MinutesCached { get; set; }
            public Hours(bool enabled)
            {
                Cached = false;
                _Minutes = new bool[60];
                // The constructor writes the field directly, so a new hour starts with Cached
                // still false.
                _Enabled = enabled;
                for (var i = 0; i < 60; i++)
                {
                    Minutes[i] = false;
                }
            }
        }

        private int _max_cameras = 32;
        /// <summary>
        /// Slots are indexed by Day - 1, so dates reach indices 0 to 30 only. Slot 31 is touched
        /// only through Add(bool[]) and GetDays.
        /// </summary>
        private Days[] _days = new Days[32];

        #region constructors
        public ImageTable()
        {
            _ImageTable(32);
        }
        public ImageTable(int max_cameras)
        {
            _ImageTable(max_cameras);
        }
        /// <summary>
        /// Fills every one of the 32 slots with a new day holding a 24 by max_cameras grid of
        /// empty, uncached hours. Calling it again discards all stored data. The day count stays 32
        /// whatever max_cameras is.
        /// </summary>
        public void _ImageTable(int max_cameras)
        {
            _max_cameras = max_cameras;
            for (var d = 0; d < _days.Length; d++)
            {
                _days[d] = new Days();
                _days[d].Hours = new Hours[24, _max_cameras];
                for (int c = 0; c < _max_cameras; c++)
                {
                    for (int h = 0; h < 24; h++)
                    {
                        _days[d].Hours[h, c] = new Hours(false);
                    }
                }
            }
        }
        #endregion
        #region general getters
        public int GetMaximumCameras()
        {
            return _max_cameras;
        }
        #endregion
        #region add helper functions
        private bool _IsAnyTrue(bool[] data)
        {
            bool true_found = false;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i])
                {
                    true_found = true;
                    break;
                }
            }
            return true_found;
        }
        private bool _IsAnyTrue(bool[,] data)
        {
            bool true_found = false;
            for (int x = 0; x <= data.GetUpperBound(0); x++)
            {
                for (int y = 0; y <= data.GetUpperBound(1); y++)
                {
                    if (data[x, y])
                    {
                        true_found = true;
                        break;
                    }
                }
            }
            return true_found;
        }
        #endregion
        #region add functions
        /// <summary>
        /// Entry 0 is the first day of the month. Entries beyond the 32 slots are ignored, and days
        /// past the end of a shorter array keep their old values. Each assigned day becomes cached.
        /// </summary>
        public void Add(bool[] days)
        {
            for (var d = 0; d < days.Length; d++)
            {
                if (d < _days.Length)
                {
                    _days[d].Enabled = days[d];
                }
            }
        }
        /// <summary>
        /// The grid is [hour, camera]. Copying is clipped to 24 hours and to the table's camera
        /// count. Cells outside the given grid keep their old flags. The day is enabled exactly
        /// when any cell in the given grid is true.
        /// </summary>
        public void Add(DateTime date, bool[,] hours)
        {
            var day = date.Day - 1;
            _days[day].Enabled = _IsAnyTrue(hours);
            int max_camera = hours.GetUpperBound(1) + 1;
            if (max_camera > _max_cameras)
            {
                max_camera = _max_cameras;
            }
            int max_hour = hours.GetUpperBound(0) + 1;
            if (max_hour > 24)
            {
                max_hour = 24;
            }
            for (int c = 0; c < max_camera; c++)
            {
                for (var h = 0; h < max_hour; h++)
                {
                    _days[day].Hours[h, c].Enabled = hours[h, c];
                }
            }
        }
        /// <summary>
        /// For example, if camera 2 reports no hours but camera 0 already has hour 8 enabled, the
        /// first assignment sets the day to false and the loop below sets it back to true.
        /// </summary>
        public void Add(DateTime date, bool[] hours, int camera)
        {
            var day = date.Day - 1;
            // The day stays enabled while another camera has an hour with images.
            _days[day].Enabled = _IsAnyTrue(hours);
            int max_hour = hours.GetUpperBound(0) + 1;
            if (max_hour > 24)
            {
                max_hour = 24;
            }
            for (var h = 0; h < max_hour; h++)
            {
                _days[day].Hours[h, camera].Enabled = hours[h];
            }
            for (int c = 0; c < _max_cameras; c++)
            {
                for (var h = 0; h < 24; h++)
                {
                    if (c != camera && _days[day].Hours[h, c].Enabled)
                    {
                        _days[day].Enabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// The hour comes from date.Hour. That hour is marked enabled even when every minute is
        /// false. The day's flag is set from this minute array alone, and the array is kept as
        /// given, not copied.
        /// </summary>
        public void Add(DateTime date, int camera, bool[] minute)
        {
            var day = date.Day - 1;
            var hour = date.Hour;
            _days[day].Enabled = _IsAnyTrue(minute);
            _days[day].Hours[hour, camera].Enabled = true;
            _days[day].Hours[hour, camera].Minutes = minute;
            _days[day].Hours[hour, camera].MinutesCached = true;
        }
        #endregion
        #region data functions
        /// <summary>
        /// Returns a new array of all 32 day flags, so changing it does not affect the table.
        /// </summary>
        public bool[] GetDays()
        {
            bool[] days = new bool[_days.Length];
            for (var d = 0; d < _days.Length; d++)
            {
                days[d] = _days[d].Enabled;
            }
            return days;
        }
        /// <summary>
        /// True only if all 32 slots are cached. Slot 31 gets that flag only when Add(bool[])
        /// receives at least 32 entries.
        /// </summary>
        public bool AreDaysCached()
        {
            bool cached = true;

            for (var d = 0; d < _days.Length; d++)
            {
                cached = _days[d].Cached;
                if (!cached)
                {
                    break;
                }
            }

            return cached;
        }
        public bool AreDaysCached(DateTime date)
        {
            return _days[date.Day - 1].Cached;
        }
        /// <summary>
        /// Returns all false when the day is not enabled, whatever the stored hour flags say.
        /// </summary>
        public bool[] GetHours(DateTime date, int camera)
        {
            var day = date.Day - 1;
            bool[] hours = new bool[24];
            if (_days[day].Enabled)
            {
                for (var h = 0; h < hours.Length; h++)
                {
                    hours[h] = _days[day].Hours[h, camera].Enabled;
                }
            }
            return hours;
        }
        /// <summary>
        /// False when the day itself has never been filled. Otherwise true only if all 24 hours of
        /// that camera are cached.
        /// </summary>
        public bool AreHoursCached(DateTime date, int camera)
        {
            bool cached = false;

            var day = date.Day - 1;
            if (_days[day].Cached)
            {
                for (var h = 0; h <= _days[day].Hours.GetUpperBound(0); h++)
                {
                    cached = _days[day].Hours[h, camera].Cached;
                    if (!cached)
                    {
                        break;
                    }
                }
            }

            return cached;
        }
        /// <summary>
        /// A new all-false array is returned unless both the day and the hour are enabled. In that
        /// case the stored array itself is returned, so writes by the caller change the table.
        /// </summary>
        public bool[] GetMinutes(DateTime date, int camera)
        {
            var day = date.Day - 1;
            var hour = date.Hour;
            bool[] minutes = new bool[60];
            if (_days[day].Enabled)
            {
                if (_days[day].Hours[hour, camera].Enabled)
                {
                    minutes = _days[day].Hours[hour, camera].Minutes;
                }
            }
            return minutes;
        }
        /// <summary>
        /// The minute flag is consulted only once the day has been filled.
        /// </summary>
        public bool AreMinutesCached(DateTime date, int camera)
        {
            bool cached = false;

            var day = date.Day - 1;
            var hour = date.Hour;
            if (_days[day].Cached)
            {
                cached = _days[day].Hours[hour, camera].MinutesCached;
            }

            return cached;
        }
        #endregion
        #region image existing functions

        public bool DayHasImages(DateTime date)
        {
            return GetDays()[date.Day - 1];
        }
        public bool HourHasImages(DateTime date, int camera)
        {
            return GetHours(date, camera)[date.Hour];
        }
        /// <summary>
        /// True as soon as any camera has images in that hour.
        /// </summary>
        public bool HourHasImages(DateTime date)
        {
            bool exists = false;
            for (int c = 0; c < _max_cameras; c++)
            {
                exists = HourHasImages(date, c);
                if (exists)
                    break;
            }
            return exists;
        }
        public bool HourHasImages(DateTime from_date, DateTime to_date, int camera)
        {
            bool exists = false;
            // Both ends must fall on the same calendar day, with to not before from. Otherwise the
            // result is false.
            if ((to_date.Date == from_date.Date) && (to_date >= from_date))
            {
                // Counts the hours on the clock, so 10:30 to 12:10 checks hours 10, 11 and 12.
                int hours = to_date.Hour - from_date.Hour;
                for (int h = 0; h <= hours; h++)
                {
                    exists = HourHasImages(from_date.AddHours(h), camera);
                    if (exists)
                        break;
                }
            }
            return exists;
        }
        public bool MinuteHasImages(DateTime date, int camera)
        {
            return GetMinutes(date, camera)[date.Minute];
        }
        public bool MinuteHasImages(DateTime from_date, DateTime to_date, int camera)
        {
            bool exists = false;
            // The same rules as the hour range apply: same calendar day, and to not before from.
            if ((to_date.Date == from_date.Date) && (to_date >= from_date))
            {
                // Counts the minutes on the clock, so 10:30:50 to 10:32:10 checks minute 32 too.
                int minutes = (to_date.Hour * 60 + to_date.Minute) - (from_date.Hour * 60 + from_date.Minute);
                for (int m = 0; m <= minutes; m++)
                {
                    exists = MinuteHasImages(from_date.AddMinutes(m), camera);
                    if (exists)
                        break;
                }
            }
            return exists;
        }
        #endregion
        #region string serialization functions
        /// <summary>
        /// The defaults turn [true, false, true] into "1,0,1". A delimiter is added only once the
        /// text built so far is non-empty.
        /// </summary>
        public string ToString(bool[] b, string delimiter, string true_text, string false_text)
        {
            // serialize into string
            string s = string.Empty;
            for (int i = 0; i < b.Length; i++)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    s += delimiter;
                }
                s += b[i] ? true_text : false_text;
            }
            return s;
        }
        public string ToString(bool[] b)
        {
            return ToString(b, ",", "1", "0");
        }
        /// <summary>
        /// Only tokens equal to true_text become true. Every other token becomes false, and
        /// false_text is never consulted. An empty string splits into one token, giving a single
        /// false.
        /// </summary>
        public bool[] FromString(string delimited_string, string delimiter, string true_text, string false_text)
        {
            string[] tokens = delimited_string.Split(new string[] { delimiter }, StringSplitOptions.None);
            bool[] b = new bool[tokens.Length];
            for (int i = 0; i < b.Length; i++)
            {
                b[i] = false;
                if (tokens[i] == true_text)
                {
                    b[i] = true;
                }

            }
            return b;
        }
        public bool[] FromString(string delimited_string)
        {
            return FromString(delimited_string, ",", "1", "0");
        }
        #endregion
        #region find lowest match
        /// <summary>
        /// Scans from the end toward 0 and overwrites at each true, so the last one written is the
        /// lowest. For example, [false, true, false, true] gives 1. All false gives -1.
        /// </summary>
        private int _GetLowestIndexTrue(bool[] time)
        {
            int found_index = -1;
            for (int i = (time.Length - 1); i >= 0; i--)
            {
                if (time[i])
                {
                    found_index = i;
                }
            }
            return found_index;
        }
        /// <summary>
        /// On later days or later hours the result is true. Within the first recorded hour, the
        /// first recorded minute and any minute after it count.
        /// </summary>
        public bool IsOnOrAfterOldestTimeWithRecording(DateTime date, int camera)
        {
            bool result = false;

            // With no recorded day at all, the result stays false.
            var days = _GetLowestIndexTrue(GetDays());
            if (days > -1)
            {
                if (date.Day >= (days + 1))
                {
                    if (date.Day == (days + 1))
                    {
                        int hours = _GetLowestIndexTrue(GetHours(date, camera));
                        if (hours > -1)
                        {
                            if (date.Hour >= hours)
                            {
                                if (date.Hour == hours)
                                {
                                    // If the first recorded hour has no minute flagged, minutes is
                                    // -1 and the result stays false.
                                    int minutes = _GetLowestIndexTrue(GetMinutes(date, camera));
                                    if (minutes > -1)
                                    {
                                        result = date.Minute >= minutes;
                                    }
                                }
                                else
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
