/*
 * Tests small helpers: random numbers and shortened GUIDs, week and date-part arithmetic,
 * durations and file sizes as text, struct-to-byte conversion, and folder lookups with expansion
 * of system-variable paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ValriRen.Utilities;
using ValriRen.Utilities.Math;
using ValriRen.Utilities.StringManipulation;
using Xunit;

namespace Tests.ValriRen
{
    public class HelpersTests
    {
        [Fact]
        public void RandomNumbersStayInTheirRangeAndGuidsAreCut()
        {
            int[] numbers = Enumerable.Range(0, 500).Select(i => RandomNumberGenerator.GetRandomNumber(1, 6)).ToArray();
            Assert.All(numbers, n => Assert.InRange(n, 1, 6));
            // With 500 draws from 1 to 6, every value appears, so both bounds are inclusive.
            Assert.Equal(6, numbers.Distinct().Count());
            Assert.Equal(8, RandomNumberGenerator.GenerateGUID(8).Length);
            // A length above 36, the full GUID text, is capped at 36.
            Assert.Equal(36, RandomNumberGenerator.GenerateGUID(100).Length);
            Assert.NotEqual(RandomNumberGenerator.GenerateGUID(36), RandomNumberGenerator.GenerateGUID(36));
        }

        [Fact]
        public void DatesOfTheWeekAndPartsReplaced()
        {
            DateTime wednesday = new DateTime(2024, 1, 31, 13, 14, 15, 16);
            Assert.True(DateAndTime.IsWeekDay(wednesday));
            Assert.False(DateAndTime.IsWeekDay(new DateTime(2024, 2, 3)));
            // The week runs Sunday to Saturday, and the time of day is kept.
            Assert.Equal(new DateTime(2024, 1, 28, 13, 14, 15, 16), DateAndTime.GetFirstDayOfWeek(wednesday));
            Assert.Equal(new DateTime(2024, 2, 3, 13, 14, 15, 16), DateAndTime.GetLastDayOfWeek(wednesday));
            Assert.Equal(new DateTime(2024, 1, 31, 1, 2, 3, 4), DateAndTime.DateTimeTime(wednesday, 1, 2, 3, 4));
            // Time parts not given are set to zero.
            Assert.Equal(new DateTime(2024, 1, 31, 1, 0, 0), DateAndTime.DateTimeTime(wednesday, 1));
            Assert.Equal(new DateTime(2020, 1, 31, 13, 14, 15, 16), DateAndTime.DateTimeDate(wednesday, 2020));
            Assert.Equal(new DateTime(2020, 3, 2, 13, 14, 15, 16), DateAndTime.DateTimeDate(wednesday, 2020, 3, 2));
            // Changing only the month to 2 keeps day 31, which that month lacks, so the DateTime
            // constructor throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => DateAndTime.DateTimeDate(wednesday, 2024, 2));
        }

        [Fact]
        public void SizesAndDurationsAsText()
        {
            Assert.Equal("59 Seconds", SizeMeasurementToStringConversions.SecondsToString(59, null));
            // 3725 seconds is 1 hour, 2 minutes and 5 seconds. Only the two largest units are
            // written, so the seconds are dropped.
            Assert.Equal("1 Hours and 2 Minutes", SizeMeasurementToStringConversions.SecondsToString(3725, null));
            // 90000 seconds is 86400 + 3600, one day and one hour. The four names are used in the
            // order seconds, minutes, hours, days.
            Assert.Equal("1 d and 1 h", SizeMeasurementToStringConversions.SecondsToString(90000, new[] { "s", "m", "h", "d" }));
            // An array of the wrong length falls back to the default unit names.
            Assert.Equal("1 Minutes and 5 Seconds", SizeMeasurementToStringConversions.SecondsToString(65, new[] { "x" }));
            Assert.Equal("1 KB", SizeMeasurementToStringConversions.FileSizeToStringKB(1));
            Assert.Equal("1023 bytes", SizeMeasurementToStringConversions.FileSizeToString(1023));
            Assert.Equal("1.42 MB", SizeMeasurementToStringConversions.FileSizeToString(1500000));
            // The expected texts keep three significant digits: 500 KB has no decimals, 48.8 KB
            // one, 1.00 TB two.
            Assert.Equal("48.8 KB", SizeMeasurementToStringConversions.FileSizeToString(50000));
            Assert.Equal("500 KB", SizeMeasurementToStringConversions.FileSizeToString(512000));
            Assert.Equal("1.00 TB", SizeMeasurementToStringConversions.FileSizeToString(1L << 40));
        }

        /// <summary>
        /// Pack = 1 removes the padding after Kind, so the struct is 1 + 4 = 5 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Header
        {
            public byte Kind;
            public int Length;
        }

        [Fact]
        public void StructsToBytesAndBack()
        {
            byte[] bytes = BinaryStructConverter.ToByteArray(new Header { Kind = 7, Length = 258 });
            Assert.Equal(5, BinaryStructConverter.GetSize<Header>());
            // 258 is 1 * 256 + 2, so the expected bytes hold the low byte 2 first, then 1.
            Assert.Equal(new byte[] { 7, 2, 1, 0, 0 }, bytes);
            Assert.Equal(258, BinaryStructConverter.FromByteArray<Header>(bytes).Length);
            // Two bytes are fewer than the struct's five, and the conversion throws.
            Assert.Throws<ArgumentException>(() => BinaryStructConverter.FromByteArray<Header>(new byte[2]));
        }

        [Fact]
        public void FoldersAndSystemVariables()
        {
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Folder.GetApplicationSettingsFolder());
            // "%appdata%" expands to the roaming application data folder. Text without a variable
            // comes back as it was.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "x"), Folder.ReplaceSystemVariables("%appdata%/x"));
            Assert.Equal("plain", Folder.ReplaceSystemVariables("plain"));
            Assert.True(Folder.IsFolder(Path.GetTempPath()));
            string file = Path.GetTempFileName();
            Assert.False(Folder.IsFolder(file));
            File.Delete(file);
        }
    }
}
