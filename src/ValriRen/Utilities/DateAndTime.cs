using System;

namespace ValriRen.Utilities
{
    public class DateAndTime
    {
        /// <summary>
        /// Only Saturday and Sunday are excluded. Holidays are not considered.
        /// </summary>
        public static bool IsWeekDay(DateTime date)
        {
            bool result1 = false;
            if ((date.DayOfWeek != DayOfWeek.Saturday) && (date.DayOfWeek != DayOfWeek.Sunday))
            {
                result1 = true;
            }

            return result1;
        }

        

        /// <summary>
        /// Weeks start on Sunday because DayOfWeek.Sunday is 0. A Wednesday (3) moves back 3 days
        /// to the Sunday before. The time of day is kept.
        /// </summary>
        public static DateTime GetFirstDayOfWeek(DateTime date)
        {
            DateTime get_date = date;
            int days = (int)get_date.DayOfWeek;
            days = -days;
            DateTime date1 = get_date.AddDays(days);
            DateTime result_datetime = date1;
            return result_datetime;
        }
        /// <summary>
        /// Weeks end on Saturday. A Wednesday (3) moves forward 6 - 3 = 3 days. The time of day is
        /// kept.
        /// </summary>
        public static DateTime GetLastDayOfWeek(DateTime date)
        {
            DateTime get_date = date;
            int days = (int)get_date.DayOfWeek;
            days = 6 - days;
            DateTime date1 = get_date.AddDays(days);
            DateTime result_datetime = date1;
            return result_datetime;
        }

        /// <summary>
        /// Keeps the date and replaces the time of day. Out-of-range parts throw
        /// ArgumentOutOfRangeException, and the result's Kind is Unspecified whatever the input's
        /// Kind was.
        /// </summary>
        public static DateTime DateTimeTime(DateTime datetime, int hour, int minute, int second, int millisecond)
        {
            DateTime result1 = new DateTime(datetime.Year,
                                            datetime.Month,
                                            datetime.Day,
                                            hour,
                                            minute,
                                            second,
                                            millisecond);
            return result1;
        }
        public static DateTime DateTimeTime(DateTime datetime, int hour, int minute, int second)
        {
            DateTime result1 = new DateTime(datetime.Year,
                                            datetime.Month,
                                            datetime.Day,
                                            hour,
                                            minute,
                                            second);
            return result1;
        }
        /// <summary>
        /// Seconds and milliseconds of the result are zero.
        /// </summary>
        public static DateTime DateTimeTime(DateTime datetime, int hour, int minute)
        {
            DateTime result1 = new DateTime(datetime.Year,
                                            datetime.Month,
                                            datetime.Day,
                                            hour,
                                            minute,
                                            0);
            return result1;
        }

        /// <summary>
        /// Minutes, seconds and milliseconds of the result are zero.
        /// </summary>
        public static DateTime DateTimeTime(DateTime datetime, int hour)
        {
            DateTime result1 = new DateTime(datetime.Year,
                                            datetime.Month,
                                            datetime.Day,
                                            hour,
                                            0,
                                            0);
            return result1;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the day does not exist in the new year, as with
        /// February 29 moved into a non-leap year.
        /// </summary>
        public static DateTime DateTimeDate(DateTime datetime, int year)
        {
            DateTime result1 = new DateTime(year,
                                            datetime.Month,
                                            datetime.Day,
                                            datetime.Hour,
                                            datetime.Minute,
                                            datetime.Second,
                                            datetime.Millisecond);
            return result1;
        }

        /// <summary>
        /// Day 31 moved into a 30-day month throws ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime DateTimeDate(DateTime datetime, int year, int month)
        {
            DateTime result1 = new DateTime(year,
                                            month,
                                            datetime.Day,
                                            datetime.Hour,
                                            datetime.Minute,
                                            datetime.Second,
                                            datetime.Millisecond);
            return result1;
        }
        public static DateTime DateTimeDate(DateTime datetime, int year,int month, int day)
        {
            DateTime result1 = new DateTime(year,
                                            month,
                                            day,
                                            datetime.Hour,
                                            datetime.Minute,
                                            datetime.Second,
                                            datetime.Millisecond);
            return result1;
        }

    }
}
