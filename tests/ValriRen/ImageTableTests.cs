/*
 * Tests the recording index. ImageTable holds, per camera, flags for the days of a month, the
 * hours of a day and the minutes of an hour, each with its own cached state. MonthTable keys one
 * ImageTable per month. The queries cover single points, ranges, the oldest recording, flag text
 * round trips and binary cloning.
 */
using System;
using System.Linq;
using ValriRen.Server.Bratelio.ClientUtilities;
using Xunit;

namespace Tests.ValriRen
{
    public class ImageTableTests
    {
        /// <summary>
        /// Day is 23:00 on the 31st of its month, so day, hour and minute flags all land at the end
        /// of their arrays.
        /// </summary>
        static readonly DateTime Day = new DateTime(2024, 1, 31, 23, 0, 0);

        static ImageTable Recorded()
        {
            ImageTable table = new ImageTable(2);
            bool[] minutes = new bool[60];
            minutes[58] = true;
            table.Add(Day, 1, minutes);
            return table;
        }

        [Fact]
        public void RecordingsPerDayHourMinuteAndCamera()
        {
            ImageTable table = Recorded();

            // Days are indexed by day of month minus one, so the 31st is index 30. Adding minute
            // flags also marks the day and the hour.
            Assert.Equal(new[] { 30 }, Enumerable.Range(0, 32).Where(d => table.GetDays()[d]));
            Assert.Equal(new[] { 23 }, Enumerable.Range(0, 24).Where(h => table.GetHours(Day, 1)[h]));
            Assert.Empty(Enumerable.Range(0, 24).Where(h => table.GetHours(Day, 0)[h]));
            Assert.True(table.MinuteHasImages(Day.AddMinutes(58), 1));
            Assert.False(table.MinuteHasImages(Day.AddMinutes(57), 1));
            Assert.True(table.HourHasImages(Day));
            Assert.True(table.MinuteHasImages(Day.AddMinutes(50), Day.AddMinutes(59), 1));
            // A range whose start is after its end finds nothing.
            Assert.False(table.MinuteHasImages(Day.AddMinutes(59), Day.AddMinutes(50), 1));
            // The range from 21:00 to 23:00 counts its end hour, where the recording is.
            Assert.True(table.HourHasImages(Day.AddHours(-2), Day, 1));
            Assert.False(table.DayHasImages(Day.AddDays(-1)));
        }

        [Fact]
        public void AnotherCameraAndTheLastHourOrMinuteOfARangeCount()
        {
            ImageTable table = Recorded();
            // Adding an all-false hour array for camera 0 leaves camera 1's recording in place.
            table.Add(Day, new bool[24], 0);

            Assert.True(table.DayHasImages(Day));
            Assert.True(table.HourHasImages(Day, 1));
            Assert.True(table.HourHasImages(Day.AddMinutes(-90), Day.AddMinutes(10), 1));
            // The range 23:56:50 to 23:58:10 ends only ten seconds into minute 58, yet that minute
            // still counts.
            Assert.True(table.MinuteHasImages(Day.AddSeconds(56 * 60 + 50), Day.AddSeconds(58 * 60 + 10), 1));
        }

        [Fact]
        public void TablesSurviveBinarySerialization()
        {
            MonthTable months = new MonthTable();
            months.Add(Day, Recorded());
            // Cloning through binary serialization keeps the minute flags of the nested table.
            MonthTable copy = (MonthTable)new global::ValriRen.Utilities.XML.Binary.Serialize().CloneObject(months);
            Assert.True(copy.GetTable(Day).MinuteHasImages(Day.AddMinutes(58), 1));
        }

        [Fact]
        public void CachedFlagsFollowWhatWasWritten()
        {
            ImageTable table = new ImageTable(1);
            Assert.False(table.AreDaysCached(Day));
            table.Add(Day, new bool[24], 0);
            Assert.True(table.AreDaysCached(Day));
            Assert.True(table.AreHoursCached(Day, 0));
            // Adding a day's hour flags marks those hours cached, but not the minutes of any hour.
            Assert.False(table.AreMinutesCached(Day, 0));
            table.Add(Day, 0, new bool[60]);
            Assert.True(table.AreMinutesCached(Day, 0));
            // The month's day flags are cached separately from any one day's flags, and only
            // adding a 32-entry day array marks them.
            Assert.False(table.AreDaysCached());
            table.Add(new bool[32]);
            Assert.True(table.AreDaysCached());
        }

        [Fact]
        public void FlagsGoToTextAndBack()
        {
            ImageTable table = new ImageTable();
            bool[] flags = { true, false, true };
            Assert.Equal("1,0,1", table.ToString(flags));
            Assert.Equal(flags, table.FromString("1,0,1"));
            Assert.Equal("y|n|y", table.ToString(flags, "|", "y", "n"));
            // A token that is neither the true text nor the false text reads as false.
            Assert.Equal(new[] { true, false, false }, table.FromString("y|n|?", "|", "y", "n"));
        }

        [Fact]
        public void OldestRecordingIsTheFirstRecordedMinute()
        {
            ImageTable table = Recorded();
            Assert.True(table.IsOnOrAfterOldestTimeWithRecording(Day.AddMinutes(58), 1));
            Assert.True(table.IsOnOrAfterOldestTimeWithRecording(Day.AddMinutes(59), 1));
            Assert.False(table.IsOnOrAfterOldestTimeWithRecording(Day.AddMinutes(57), 1));
            // The first recording is at 23:58 for camera 1; any earlier time, including an earlier
            // hour or day, is before it.
            Assert.False(table.IsOnOrAfterOldestTimeWithRecording(Day.AddHours(-1), 1));
            Assert.False(table.IsOnOrAfterOldestTimeWithRecording(Day.AddDays(-1), 1));
            Assert.False(new ImageTable().IsOnOrAfterOldestTimeWithRecording(Day, 1));
        }

        [Fact]
        public void MonthTableKeepsOneTablePerMonth()
        {
            MonthTable months = new MonthTable();
            months.Add(Day, Recorded());
            months.Add(new DateTime(2024, 1, 5), Recorded());

            // Both dates fall in the same month, so the table holds one entry.
            Assert.Equal(1, months.Count);
            Assert.True(months.Exists(new DateTime(2024, 1, 1)));
            Assert.True(months.HasImages(Day));
            Assert.True(months.HasImages(new DateTime(2023, 12, 1), new DateTime(2024, 2, 1)));
            Assert.False(months.HasImages(new DateTime(2024, 2, 1), new DateTime(2023, 12, 1)));
            Assert.True(months.IsDayCached(Day));
            // Only minute flags were added to the month's table, so the day's hours are not
            // cached, and camera 2 has no minutes cached.
            Assert.False(months.AreHoursCached(Day));
            Assert.True(months.AreMinutesCached(Day, 1));
            Assert.False(months.AreMinutesCached(Day, 2));
            Assert.Null(months.GetTable(new DateTime(2024, 2, 1)));
            months.Remove(Day);
            Assert.Equal(0, months.Count);
        }
    }
}
