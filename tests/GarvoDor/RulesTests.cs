/*
 * Tests GarvoDor's logic without a window: Bookmark's text form and display strings,
 * ImageTableEx's days, hours, minutes and frames built from frame times, and FramePlayer's
 * stepping, speed limit and end of play. Tables come from Convert on a list of times, and the
 * positions they report start at 1, so three times give positions 1, 2 and 3. The FramePlayer
 * tests depend on timing: they play, then sleep or wait, before reading the positions that
 * GotFrame handlers collect. The handlers add under a lock so the list can be read while playing
 * goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::GarvoDor;
using Xunit;

namespace Tests.GarvoDor
{
    public class BookmarkTests
    {
        /// <summary>
        /// Bookmark text is the position, the time as yyyyMMddHHmmssfff and the description, each
        /// field followed by this separator.
        /// </summary>
        const string STX = "\u0002";

        [Fact]
        public void TextRoundTripKeepsPositionTimeAndDescription()
        {
            Bookmark bookmark = new Bookmark { FrameInformation = new ImageTableEx.MinuteFrameInformation { Position = 42, TimeInformation = new DateTime(2024, 1, 31, 23, 59, 59, 123) } };
            // With no description the text still ends in a separator after an empty third field.
            Assert.Equal("42" + STX + "20240131235959123" + STX, bookmark.ToString());
            bookmark.Description = "Door";

            Bookmark read = new Bookmark();
            // FromString must restore the position, the time with its milliseconds and the
            // description.
            Assert.True(read.FromString(bookmark.ToString()));

            Assert.Equal(42, read.SelectedValue);
            Assert.Equal(new DateTime(2024, 1, 31, 23, 59, 59, 123), read.FrameInformation.TimeInformation);
            Assert.Equal("Door", read.DisplayName);
            // The tip shows the month abbreviation, the day, the year and the time to the
            // millisecond.
            Assert.Equal("Jan 31 2024, 23:59:59.123", read.ToolTipText);
        }

        /// <summary>
        /// These cases are rejected in turn: no text, two fields, four fields, a position that is
        /// not a number, and an empty time. Only three fields with a numeric position and a
        /// parseable time are accepted.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("42" + STX + "20240131235959123")]
        [InlineData("42" + STX + "20240131235959123" + STX + "a" + STX + "b")]
        [InlineData("x" + STX + "20240131235959123" + STX + "Door")]
        [InlineData("42" + STX + STX + "Door")]
        public void MalformedTextIsRejected(string text)
        {
            Assert.False(new Bookmark().FromString(text));
        }

        [Fact]
        public void WithoutDescriptionTheTimeIsShownAndTheTipAsksForOne()
        {
            // Without a description the time serves as the name and the tip prompts for one. A
            // bookmark with no frame reports -1 as its value.
            Bookmark bookmark = new Bookmark { FrameInformation = new ImageTableEx.MinuteFrameInformation { Position = 7, TimeInformation = new DateTime(2024, 2, 1) } };
            Assert.Equal("Feb 01 2024, 00:00:00.000", bookmark.DisplayName);
            Assert.Equal("Frame # 7, Click edit to add a description.", bookmark.ToolTipText);
            Assert.Equal(-1, new Bookmark().SelectedValue);
        }
    }

    public class ImageTableExTests
    {
        /// <summary>
        /// Converts the given times with a second argument of 1, the value every table in these
        /// tests uses.
        /// </summary>
        static ImageTableEx Table(params DateTime[] frames)
        {
            ImageTableEx table = new ImageTableEx();
            table.Convert(frames.ToList(), 1);
            return table;
        }

        [Fact]
        public void FirstAndLastDayAcrossAMonthEnd()
        {
            // The first and last days come from the first and last frames, even though the month
            // changes in between.
            ImageTableEx table = Table(new DateTime(2024, 1, 30, 23, 59, 0), new DateTime(2024, 1, 31, 0, 1, 0), new DateTime(2024, 2, 1, 0, 2, 0));
            Assert.Equal(new DateTime(2024, 1, 30), table.GetFirstDay().Date);
            Assert.Equal(new DateTime(2024, 2, 1), table.GetLastDay().Date);
        }

        [Fact]
        public void FirstAndLastDayAcrossAYearEnd()
        {
            ImageTableEx table = Table(new DateTime(2023, 12, 31, 23, 59, 0), new DateTime(2024, 1, 1, 0, 1, 0));
            Assert.Equal(new DateTime(2023, 12, 31), table.GetFirstDay().Date);
            Assert.Equal(new DateTime(2024, 1, 1), table.GetLastDay().Date);
        }

        [Fact]
        public void RecordedDaysAreFoundUnderACultureWithBuddhistYears()
        {
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // The Thai culture counts years in the Buddhist era, so 2024 is written 2567 there.
            // The checks below require days, hours and bookmark text to keep Gregorian values.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            try
            {
                ImageTableEx table = Table(new DateTime(2024, 1, 31, 23, 59, 0));
                Assert.Equal(new DateTime(2024, 1, 31), table.GetFirstDay().Date);
                Assert.True(table.GetHours(new DateTime(2024, 1, 31), 1)[23]);
                Bookmark bookmark = new Bookmark { FrameInformation = table.GetFrames(new DateTime(2024, 1, 31, 23, 59, 0), 1)[0] };
                Assert.Equal("1\u000220240131235900000\u0002", bookmark.ToString());
            }
            finally
            {
                // The culture is restored even after a failed assert, so later tests on this
                // thread run under the original culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DaysHoursMinutesAndFramesOfTheRecording()
        {
            ImageTableEx table = Table(new DateTime(2024, 1, 31, 23, 58, 0), new DateTime(2024, 1, 31, 23, 58, 30), new DateTime(2024, 2, 1, 0, 2, 0));
            // The day flags are zero-based, so Jan 31 is index 30. The Feb 1 frame sets no flag
            // for January.
            Assert.Equal(new[] { 30 }, Enumerable.Range(0, 32).Where(d => table.GetDays(new DateTime(2024, 1, 1))[d]));
            Assert.Equal(new[] { 23 }, Enumerable.Range(0, 24).Where(h => table.GetHours(new DateTime(2024, 1, 31), 1)[h]));
            // Only minute 2 of hour 0 on Feb 1 holds a frame (00:02:00).
            Assert.Equal(new[] { 2 }, Enumerable.Range(0, 60).Where(m => table.GetMinutes(new DateTime(2024, 2, 1, 0, 0, 0), 1)[m]));
            // The frames at 23:58:00 and 23:58:30 share a minute and keep their positions 1 and 2.
            Assert.Equal(new[] { 1, 2 }, table.GetFrames(new DateTime(2024, 1, 31, 23, 58, 0), 1).Select(f => f.Position));
            // A day without frames gives an empty array rather than 24 false flags.
            Assert.Empty(table.GetHours(new DateTime(2024, 3, 1), 1));
        }
    }

    public class FramePlayerTests
    {
        /// <summary>
        /// Builds three frames one second apart, 23:58:00 to 23:58:02, at positions 1 to 3, and
        /// records every position GotFrame reports.
        /// </summary>
        static FramePlayer Player(List<int> shown)
        {
            ImageTableEx table = new ImageTableEx();
            table.Convert(Enumerable.Range(0, 3).Select(i => new DateTime(2024, 1, 31, 23, 58, i)).ToList(), 1);
            FramePlayer player = new FramePlayer(table);
            player.GotFrame += (s, e) => { lock (shown) shown.Add(e.FrameInformation.Position); };
            return player;
        }

        /// <summary>
        /// The 200 ms pause gives each step time to deliver its frame before the next step starts.
        /// </summary>
        static void Step(FramePlayer player, FramePlayer.PlayDirection direction)
        {
            player.Play(1, direction);
            System.Threading.Thread.Sleep(200);
        }

        [Fact]
        public void SingleStepsStopAtTheFirstAndLastFrame()
        {
            List<int> shown = new List<int>();
            FramePlayer player = Player(shown);
            // Five steps yield only positions 1 to 3 in order, so the player goes neither below
            // the first frame nor beyond the last.
            Assert.True(player.GetFirstFrame(new DateTime(2024, 1, 31, 23, 58, 0), 1));

            Step(player, FramePlayer.PlayDirection.SingleReverse);
            Step(player, FramePlayer.PlayDirection.SingleForward);
            Step(player, FramePlayer.PlayDirection.SingleForward);
            Step(player, FramePlayer.PlayDirection.SingleForward);
            Step(player, FramePlayer.PlayDirection.SingleForward);

            Assert.Equal(new[] { 1, 2, 3 }, shown);
            Assert.Equal(3, player.GetCurrentPosition());
            // A position past the last frame gives null rather than a frame.
            Assert.Null(player.GetFrameInformation(4));
            Assert.Equal(new DateTime(2024, 1, 31, 23, 58, 2), player.GetFrameInformation(3).TimeInformation);
        }

        [Fact]
        public void SpeedIsKeptWithinThirty()
        {
            FramePlayer player = Player(new List<int>());
            // Speeds beyond 30 either way are cut to 30 or -30.
            player.SetPlaySpeed(45);
            Assert.Equal(30, player.GetPlaySpeed());
            player.SetPlaySpeed(-45);
            Assert.Equal(-30, player.GetPlaySpeed());
        }

        [Fact]
        public void FastForwardShowsTheLastFrameOnceAndEnds()
        {
            List<int> shown = new List<int>();
            FramePlayer player = Player(shown);
            // A step at speed 5 from position 1 overshoots the three frames. The player must still
            // show frame 3, once, and then stop.
            player.SetLastPlayPosition(new ImageTableEx.MinuteFrameInformation { Position = 1 });
            player.SetPlaySpeed(5);
            player.Play(1, FramePlayer.PlayDirection.Forward);
            Assert.True(TestVideo.WaitFor(() => { lock (shown) return shown.Count > 0; }));
            System.Threading.Thread.Sleep(300);
            lock (shown) Assert.Equal(new[] { 3 }, shown);
            Assert.False(player.IsPlaying());
        }

        [Fact]
        public void FastPlayWithoutFramesShowsNothingAndEnds()
        {
            // With an empty frame list, playing at speed must neither raise GotFrame nor keep
            // running.
            FramePlayer player = new FramePlayer(new ImageTableEx { FrameList = new List<DateTime>() });
            List<int> shown = new List<int>();
            player.GotFrame += (s, e) => { lock (shown) shown.Add(e.FrameInformation.Position); };
            player.SetLastPlayPosition(new ImageTableEx.MinuteFrameInformation { Position = 2 });
            player.SetPlaySpeed(5);
            player.Play(1, FramePlayer.PlayDirection.Forward);
            System.Threading.Thread.Sleep(300);
            lock (shown) Assert.Empty(shown);
            Assert.False(player.IsPlaying());
        }

        [Fact]
        public void ReversePlayRunsToTheFirstFrameAndEnds()
        {
            List<int> shown = new List<int>();
            FramePlayer player = Player(shown);
            // Reverse play from position 3 shows 2 and then 1 and stops. The extra sleep catches
            // any frame that comes after.
            player.SetLastPlayPosition(new ImageTableEx.MinuteFrameInformation { Position = 3 });
            player.Play(1, FramePlayer.PlayDirection.Reverse);
            Assert.True(TestVideo.WaitFor(() => { lock (shown) return shown.Count == 2; }));
            System.Threading.Thread.Sleep(300);
            Assert.Equal(new[] { 2, 1 }, shown);
            Assert.False(player.IsPlaying());
        }
    }
}
