/*
 * Runs the main window end to end against a generated video whose index places 100 frames 3
 * seconds apart from Jan 31 2024 23:58:00. Each test gets its own video file and a shown FormMain,
 * and Dispose closes the form and deletes the file. Private controls are reached through
 * Reflect.Field, and a minute is picked by selecting an hour block and then a minute block.
 * Assertions read the frame label, the calendar's highlighted dates, block visibility, the picture
 * box and the bookmark list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using global::GarvoDor;
using ValriRen.Utilities.UI;
using Xunit;
using static Tests.GarvoDor.TestVideo;
using static Tests.Reflect;

namespace Tests.GarvoDor
{
    public class FormMainTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so these initializers give each test a fresh
        /// video file and form.
        /// </summary>
        readonly string _video = Make();
        readonly FormMain _form = new FormMain();

        public FormMainTests()
        {
            // Showing the form creates its handles and lays out its controls, which the size and
            // zoom checks read.
            _form.Show();
        }

        public void Dispose()
        {
            _form.Close();
            File.Delete(_video);
        }

        /// <summary>
        /// Yields the indexes of the visible blocks; right after opening the test video the hour
        /// bar yields only 23.
        /// </summary>
        static int[] Shown(BlockBar bar)
        {
            return Enumerable.Range(0, bar.Count).Where(i => bar.GetBlock(i).Visible).ToArray();
        }

        /// <summary>
        /// The hour goes first, because the minute bar's visible blocks follow the selected hour.
        /// </summary>
        void ChooseMinute(int hour, int minute)
        {
            Field<BlockBar>(_form, "_hours_bar").SelectBlock(hour);
            Field<BlockBar>(_form, "_minutes_bar").SelectBlock(minute);
        }

        /// <summary>
        /// The label reads like "Frame # 61   2024-02-01 00:01:00.000"; tests match its "Frame # n
        /// " prefix.
        /// </summary>
        string FrameText
        {
            get { return Field<Label>(_form, "labelFrame").Text; }
        }

        [Fact]
        public void AFileWithoutAnIndexIsRefusedAndNothingShownChanges()
        {
            // Without the appended index the file has no frame times, and OpenVideo must refuse
            // it.
            string plain = Make(false);
            Assert.True(_form.OpenVideo(_video));
            ChooseMinute(23, 58);
            MonthCalendarEx calendar = Field<MonthCalendarEx>(_form, "monthCalendarEx");

            // The refusal must leave the earlier recording on screen: two highlighted days, the
            // first day selected, and frame 1, the 23:58:00 frame.
            Assert.False(_form.OpenVideo(plain));

            Assert.Equal(2, calendar.HighLightDates.Count);
            Assert.Equal(First.Date, calendar.SelectionStart);
            Assert.StartsWith("Frame # 1 ", FrameText);
            File.Delete(plain);
        }

        [Fact]
        public void CalendarAndBarsShowTheRecordedDaysHoursAndMinutes()
        {
            Assert.True(_form.OpenVideo(_video));
            MonthCalendarEx calendar = Field<MonthCalendarEx>(_form, "monthCalendarEx");
            BlockBar hours = Field<BlockBar>(_form, "_hours_bar"), minutes = Field<BlockBar>(_form, "_minutes_bar");

            // The 100 frames span 297 seconds, from 23:58:00 to 00:02:57, so two days are
            // highlighted.
            Assert.Equal(new[] { new DateTime(2024, 1, 31), new DateTime(2024, 2, 1) }, calendar.HighLightDates);
            Assert.Equal(new[] { 23 }, Shown(hours));
            hours.SelectBlock(23);
            Assert.Equal(new[] { 58, 59 }, Shown(minutes));

            // On Feb 1 only hour 0 has frames, and no minute shows until an hour is chosen;
            // minutes 0 to 2 hold 00:00:00 to 00:02:57.
            calendar.SetDate(new DateTime(2024, 2, 1));
            Assert.Equal(new[] { 0 }, Shown(hours));
            Assert.Empty(Shown(minutes));
            hours.SelectBlock(0);
            Assert.Equal(new[] { 0, 1, 2 }, Shown(minutes));
        }

        [Fact]
        public void ChoosingAMinuteShowsItsFirstFrame()
        {
            _form.OpenVideo(_video);
            Field<MonthCalendarEx>(_form, "monthCalendarEx").SetDate(new DateTime(2024, 2, 1));
            ChooseMinute(0, 1);

            Image image = Field<PictureBox>(_form, "pictureBoxFrame").Image;
            // The frame is shown at the video's own 320x240 size.
            Assert.Equal(new Size(320, 240), image.Size);
            // 23:58:00 + 3 s a frame: 00:01:00 is the 61st frame.
            Assert.Equal("Frame # 61   2024-02-01 00:01:00.000", FrameText);
        }

        [Fact]
        public void PlayForwardMovesOnAndStopStops()
        {
            _form.OpenVideo(_video);
            ChooseMinute(23, 58);
            // Frames 1, 4 and 7 follow one another, so label 7 proves at least two steps were
            // taken.
            Field<TrackBar>(_form, "trackBarSpeed").Value = 2;

            Field<Button>(_form, "buttonForward").PerformClick();
            // Speed 2 skips two frames a step: 1, 4, 7, ...
            Assert.True(WaitFor(() => FrameText.StartsWith("Frame # 7 ")));
            // Stop is checked in two stages: the player must report it is no longer playing, and
            // then half a second of message pumping must leave the label unchanged.
            Field<Button>(_form, "buttonStop").PerformClick();
            FramePlayer player = Field<FramePlayer>(_form, "_player");
            Assert.True(WaitFor(() => !player.IsPlaying()));
            string stopped = FrameText;
            System.Threading.Thread.Sleep(500);
            Application.DoEvents();
            Assert.Equal(stopped, FrameText);
        }

        [Fact]
        public void WheelAndDoubleClickZoomInAndRightClickFits()
        {
            _form.OpenVideo(_video);
            PictureBox picture = Field<PictureBox>(_form, "pictureBoxFrame");
            Size fit = picture.Size;

            // Each zoom multiplies the width by 1.1 and truncates. For a fit width of 400 the
            // steps give 440 and then 484, and a wheel step down gives (int)(484 / 1.1) = 440.
            Raise(picture, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0));
            Raise(picture, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 120));
            int zoomed = (int)((int)(fit.Width * 1.1) * 1.1);
            Assert.Equal(zoomed, picture.Width);
            Raise(picture, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
            Assert.Equal((int)(zoomed / 1.1), picture.Width);
            Raise(picture, "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            Assert.Equal(fit, picture.Size);
            Assert.IsType<TransparentPanel>(picture.Parent.Parent);
        }

        [Fact]
        public void BookmarksAreWrittenIntoTheIndexAndListedAgain()
        {
            // The first frame at 23:59:00 lies 60 seconds after the start, which is frame index 20
            // and so "Frame # 21". The edit replaces the description of the bookmark just added.
            _form.OpenVideo(_video);
            ChooseMinute(23, 59);
            TextBox description = Field<TextBox>(_form, "textBoxDescription");
            ListBox list = Field<ListBox>(_form, "listBoxBookmarks");
            description.Text = "Door opens";
            Field<Button>(_form, "buttonAddBookmark").PerformClick();
            description.Text = "Door closes";
            Field<Button>(_form, "buttonEditBookmark").PerformClick();

            // A second window opening the same file lists the bookmark, so it was stored in the
            // file's index and not only in memory.
            using (FormMain again = new FormMain())
            {
                again.Show();
                Assert.True(again.OpenVideo(_video));
                ListBox listed = Field<ListBox>(again, "listBoxBookmarks");
                Bookmark bookmark = Assert.IsType<Bookmark>(Assert.Single(listed.Items.Cast<object>()));
                Assert.Equal("Door closes", listed.GetItemText(bookmark));
                Assert.Equal(21, bookmark.SelectedValue);

                again.Close();
            }
            // Clearing the selection and moving to 23:58 first makes the later selection change
            // the shown frame, which proves that picking the bookmark moves the player.
            list.SelectedIndex = -1;
            ChooseMinute(23, 58);
            list.SelectedIndex = 0;
            Assert.StartsWith("Frame # 21 ", FrameText);
            Assert.Equal("Jan 31 2024, 23:59:00.000", Field<ToolTip>(_form, "toolTipBookmarks").GetToolTip(list));
            Assert.Equal(21, Field<FramePlayer>(_form, "_player").GetCurrentPosition());
        }
    }
}
