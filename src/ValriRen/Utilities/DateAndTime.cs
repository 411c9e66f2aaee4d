/*
 * Static helpers that test for weekdays, find the Sunday and Saturday around a date, and rebuild a
 * DateTime with its time or date parts replaced. Each rebuild goes through the DateTime
 * constructor, so results carry DateTimeKind.Unspecified, lose ticks below a millisecond, and
 * throw ArgumentOutOfRangeException for out-of-range parts.
 */
using System;

namespace ValriRen.Utilities
{
    public class DateAndTime
    {
        public static bool IsWeekDay(DateTime date)
        {
            bool result = false;
            // Only Saturday and Sunday count as non-weekdays; no holidays are considered.
            if ((date.DayOfWeek != DayOfWeek.Saturday) && (date.DayOfWeek != DayOfWeek.Sunday))
            {
                result = true;
            }

            return result;
        }

        

        public static DateTime GetFirstDayOfWeek(DateTime date)
        {
            // DayOfWeek numbers Sunday as 0, so subtracting it lands on Sunday: a Wednesday (3)
            // moves back 3 days, and the time of day is kept.
            int days = (int)date.DayOfWeek;
            days = -days;
            return date.AddDays(days);
        }
        public static DateTime GetLastDayOfWeek(DateTime date)
        {
            int days = (int)date.DayOfWeek;
            // Saturday is 6, so 6 minus the day moves forward: a Wednesday (3) goes ahead 3 days,
            // and a Saturday stays put.
            days = 6 - days;
            return date.AddDays(days);
        }

        /// <summary>
        /// Keeps the calendar date and replaces the whole time; the shorter overloads below set the
        /// parts they omit to zero.
        /// </summary>
        public static DateTime DateTimeTime(DateTime datetime, int hour, int minute, int second, int millisecond)
        {
            return new DateTime(datetime.Year,
                                datetime.Month,
                                datetime.Day,
                                hour,
                                minute,
                                second,
                                millisecond);
        }
        public static DateTime DateTimeTime(DateTime datetime, int hour, int minute, int second)
        {
            return new DateTime(datetime.Year,
                                datetime.Month,
                                datetime.Day,
                                hour,
                                minute,
                                second);
        }
        public static DateTime DateTimeTime(DateTime datetime, int hour, int minute)
        {
            return new DateTime(datetime.Year,
                                datetime.Month,
                                datetime.Day,
                                hour,
                                minute,
                                0);
        }

        public static DateTime DateTimeTime(DateTime datetime, int hour)
        {
            return new DateTime(datetime.Year,
                                datetime.Month,
                                datetime.Day,
                                hour,
                                0,
                                0);
        }

        /// <summary>
        /// Keeps the time and replaces the year, so 29 February moved to a non-leap year such as
        /// 2023 throws.
        /// </summary>
        public static DateTime DateTimeDate(DateTime datetime, int year)
        {
            return new DateTime(year,
                                datetime.Month,
                                datetime.Day,
                                datetime.Hour,
                                datetime.Minute,
                                datetime.Second,
                                datetime.Millisecond);
        }

        /// <summary>
        /// Keeps the source day, so 31 January moved to month 2 throws rather than rolling into
        /// March.
        /// </summary>
        public static DateTime DateTimeDate(DateTime datetime, int year, int month)
        {
            return new DateTime(year,
                                month,
                                datetime.Day,
                                datetime.Hour,
                                datetime.Minute,
                                datetime.Second,
                                datetime.Millisecond);
        }
        /// <summary>
        /// Day is not clamped to the month, so day 31 with month 4 throws.
        /// </summary>
        public static DateTime DateTimeDate(DateTime datetime, int year,int month, int day)
        {
            return new DateTime(year,
                                month,
                                day,
                                datetime.Hour,
                                datetime.Minute,
                                datetime.Second,
                                datetime.Millisecond);
        }

    }
}
