/*
 * Runs a player window for videos that carry a frame index. Opening a file reads the embedded
 * index, converts its timestamps into an ImageTableEx and builds a FramePlayer over that table.
 * The calendar, the hour bar and the minute bar narrow the choice in turn: a day fills the hour
 * bar, an hour click fills the minute bar, and a minute click asks the player for that minute's
 * first frame. Each frame the player reports is pulled from the file as a bitmap by ffmpeg and
 * handed to the UI thread. Bookmarks sit in a bound list and are written back into the file's
 * index after every add or edit.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ValriRen.FFMPEG;
using ValriRen.Utilities.UI;

namespace GarvoDor
{
    /// <summary>
    /// The player's window: opens a video with a frame index, shows its recorded days, hours and
    /// minutes, plays its frames through ffmpeg and keeps bookmarks in its index.
    /// </summary>
    public partial class FormMain : Form
    {
        private const string TIMESTAMP_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// This value is used as it stands when extraction fails. _ffmpeg_extracted then stays
        /// false, so closing the form deletes nothing.
        /// </summary>
        private string _ffmpeg_path = "ffmpeg";
        private bool _ffmpeg_extracted = false;

        private string _filename;
        private VideoFileFrameIndexTable _index;
        private ImageTableEx _image_table;
        private FramePlayer _player;
        private DateTime _day;
        private int _hour;
        private bool _closing = false;
        /// <summary>
        /// Set while the code itself fills or reselects the bookmark list, so SelectedIndexChanged
        /// does not treat that as a user choice that seeks the player and overwrites the
        /// description box.
        /// </summary>
        private bool _listing_bookmarks = false;

        private BlockBar _hours_bar = new BlockBar();
        private BlockBar _minutes_bar = new BlockBar();
        private BindingList<Bookmark> _bookmarks = new BindingList<Bookmark>();

        public FormMain()
        {
            InitializeComponent();

            new PictureBoxBasicZoom(pictureBoxFrame);

            // There is one block per hour of the day and one per minute of the hour. A block's
            // index is what the click handlers read as the hour or the minute.
            _hours_bar.Count = 24;
            _hours_bar.BlockSize = new Size(28, 24);
            _hours_bar.Click += new BlockBar.BlockBarEventDelegate(_hours_bar_Click);
            _hours_bar.Draw(panelHours);
            _minutes_bar.Count = 60;
            _minutes_bar.BlockSize = new Size(10, 24);
            _minutes_bar.Click += new BlockBar.BlockBarEventDelegate(_minutes_bar_Click);
            _minutes_bar.Draw(panelMinutes);

            // The display and value members are set before DataSource, so the binding uses them
            // from the start.
            listBoxBookmarks.DisplayMember = "DisplayName";
            listBoxBookmarks.ValueMember = "SelectedValue";
            listBoxBookmarks.DataSource = _bookmarks;

            string path;
            _ffmpeg_extracted = FFMPEGResource.ExtractFFMPEG(out path);
            if (_ffmpeg_extracted)
            {
                _ffmpeg_path = path;
            }
        }

        /// <summary>
        /// Reads the frame index of a video and shows its recordings. Returns false, changing
        /// nothing, when the file has no frame index.
        /// </summary>
        public bool OpenVideo(string filename)
        {
            VideoFileFrameIndexTable index;
            if (!new VideoFileIndexer().ExtractIndex(filename, out index))
            {
                return false;
            }
            // The old player is stopped with the old index's camera number before _index is
            // replaced below.
            if (_player != null)
            {
                _player.Play(_index.CameraNumber, FramePlayer.PlayDirection.Stop);
            }
            _filename = filename;
            _index = index;
            _image_table = new ImageTableEx();
            _image_table.Convert(index.TimeIndex, index.CameraNumber);
            _player = new FramePlayer(_image_table);
            // A new player starts at the speed already shown on the track bar, because the
            // ValueChanged handler only reaches a player that exists.
            _player.SetPlaySpeed(trackBarSpeed.Value);
            _player.GotFrame += new EventHandler<FramePlayer.FrameInformationEventArgs>(_player_GotFrame);

            List<DateTime> dates = new List<DateTime>();
            DateTime first = _image_table.GetFirstDay(), last = _image_table.GetLastDay();
            // Walks month by month from the first day's month up to the last day and turns each
            // month's day flags into dates. Flag d of a month becomes day d+1 of that month.
            for (DateTime month = new DateTime(first.Year, first.Month, 1); month <= last; month = month.AddMonths(1))
            {
                bool[] days = _image_table.GetDays(month);
                // Also stops at the month's length, so a flag array longer than the month (31
                // entries for a 29-day February) adds no days that AddDays would roll into the
                // next month.
                for (int d = 0; d < days.Length && d < DateTime.DaysInMonth(month.Year, month.Month); d++)
                {
                    if (days[d])
                    {
                        dates.Add(month.AddDays(d));
                    }
                }
            }
            monthCalendarEx.HighLightDates = dates;
            monthCalendarEx.SetDate(first);
            _ShowHours(first.Date);
            monthCalendarEx.Invalidate();

            // The flag guards the selection handler while Clear and Add change the bound list.
            // Stored bookmarks whose text FromString rejects are skipped.
            _listing_bookmarks = true;
            _bookmarks.Clear();
            foreach (string text in index.GetBookmarks())
            {
                Bookmark bookmark = new Bookmark();
                if (bookmark.FromString(text))
                {
                    _bookmarks.Add(bookmark);
                }
            }
            _listing_bookmarks = false;
            return true;
        }

        private void _ShowHours(DateTime day)
        {
            _day = day;
            // The minute bar is blanked because no hour of the new day is selected yet.
            _minutes_bar.UpdateBlocks(new bool[_minutes_bar.Count]);
            _hours_bar.UpdateBlocks(_image_table.GetHours(day, _index.CameraNumber));
        }

        private void _ShowFrame(ImageTableEx.MinuteFrameInformation frame)
        {
            Bitmap bitmap;
            // Positions count from 1, so frame 1 sits at 0 s. At 25 fps, frame 51 sits at (51 − 1)
            // / 25 = 2 s.
            decimal seconds = (decimal)(frame.Position - 1) / _index.FPS;
            // Checking _closing after the extraction skips the UI update once the form has started
            // closing.
            if (!FrameExtractor.ExtractOneFrame(_ffmpeg_path, _filename, seconds, out bitmap) || _closing)
            {
                return;
            }
            try
            {
                // Invoke runs the update on the UI thread and waits for it. The two exceptions
                // caught below are the ones a form closed in the meantime can raise.
                Invoke((MethodInvoker)delegate
                {
                    pictureBoxFrame.Image = bitmap;
                    labelFrame.Text = "Frame # " + frame.Position + "   " + frame.TimeInformation.ToString(TIMESTAMP_FORMAT);
                });
            }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private void _UpdateBookmarks()
        {
            // The whole bookmark list is copied into the index, and the index is rewritten in the
            // file, so every add or edit is saved at once.
            _index.AddBookmarks(_bookmarks);
            new VideoFileIndexer().UpdateIndex(_filename, _index);
        }

        #region Events

        void _player_GotFrame(object sender, FramePlayer.FrameInformationEventArgs e)
        {
            _ShowFrame(e.FrameInformation);
        }

        void _hours_bar_Click(object sender, BlockBar.BlockBarEventArgs e)
        {
            // The hour is remembered so that a minute click can combine the day, the hour and the
            // minute.
            _hour = e.SelectedBlockIndex;
            _minutes_bar.UpdateBlocks(_image_table.GetMinutes(_day.AddHours(_hour), _index.CameraNumber));
        }

        void _minutes_bar_Click(object sender, BlockBar.BlockBarEventArgs e)
        {
            // Hour 23 and block 58 ask for the first frame at 23:58 of the shown day.
            _player.GetFirstFrame(_day.AddHours(_hour).AddMinutes(e.SelectedBlockIndex), _index.CameraNumber);
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            if (openFileDialogVideo.ShowDialog(this) == DialogResult.OK && !OpenVideo(openFileDialogVideo.FileName))
            {
                MessageBox.Show(this, "The file has no frame index:" + Environment.NewLine + openFileDialogVideo.FileName, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void monthCalendarEx_DateChanged(object sender, DateRangeEventArgs e)
        {
            // Date changes are ignored until a video is opened, since _ShowHours needs the image
            // table and the index.
            if (_image_table != null)
            {
                _ShowHours(e.Start.Date);
            }
        }

        private void _Play(FramePlayer.PlayDirection direction)
        {
            if (_player != null)
            {
                _player.Play(_index.CameraNumber, direction);
            }
        }

        private void buttonReverse_Click(object sender, EventArgs e)
        {
            _Play(FramePlayer.PlayDirection.Reverse);
        }

        private void buttonSingleReverse_Click(object sender, EventArgs e)
        {
            _Play(FramePlayer.PlayDirection.SingleReverse);
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            _Play(FramePlayer.PlayDirection.Stop);
        }

        private void buttonSingleForward_Click(object sender, EventArgs e)
        {
            _Play(FramePlayer.PlayDirection.SingleForward);
        }

        private void buttonForward_Click(object sender, EventArgs e)
        {
            _Play(FramePlayer.PlayDirection.Forward);
        }

        private void trackBarSpeed_ValueChanged(object sender, EventArgs e)
        {
            if (_player != null)
            {
                _player.SetPlaySpeed(trackBarSpeed.Value);
            }
        }

        private void buttonAddBookmark_Click(object sender, EventArgs e)
        {
            // Bookmarks the player's current position. Nothing happens before a video is opened,
            // or when that position has no frame information.
            ImageTableEx.MinuteFrameInformation frame = _player == null ? null : _player.GetFrameInformation(_player.GetCurrentPosition());
            if (frame != null)
            {
                Bookmark bookmark = new Bookmark();
                bookmark.FrameInformation = frame;
                bookmark.Description = textBoxDescription.Text;
                // The flag keeps the selection of the new item from seeking to it or reloading the
                // description box.
                _listing_bookmarks = true;
                _bookmarks.Add(bookmark);
                listBoxBookmarks.SelectedItem = bookmark;
                _listing_bookmarks = false;
                _UpdateBookmarks();
            }
        }

        private void buttonEditBookmark_Click(object sender, EventArgs e)
        {
            Bookmark bookmark = listBoxBookmarks.SelectedItem as Bookmark;
            if (bookmark != null)
            {
                bookmark.Description = textBoxDescription.Text;
                _listing_bookmarks = true;
                // ResetBindings refreshes the text the list box shows. The item is then reselected
                // under the flag so that this does not seek.
                _bookmarks.ResetBindings();
                listBoxBookmarks.SelectedItem = bookmark;
                _listing_bookmarks = false;
                toolTipBookmarks.SetToolTip(listBoxBookmarks, bookmark.ToolTipText);
                _UpdateBookmarks();
            }
        }

        private void listBoxBookmarks_SelectedIndexChanged(object sender, EventArgs e)
        {
            Bookmark bookmark = listBoxBookmarks.SelectedItem as Bookmark;
            if (bookmark != null)
            {
                toolTipBookmarks.SetToolTip(listBoxBookmarks, bookmark.ToolTipText);
                // Only a user's selection seeks: the description box takes the bookmark's text,
                // the player continues from its frame, and the frame is shown directly.
                if (!_listing_bookmarks)
                {
                    textBoxDescription.Text = bookmark.Description;
                    _player.SetLastPlayPosition(bookmark.FrameInformation);
                    _ShowFrame(bookmark.FrameInformation);
                }
            }
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Set first so that frame callbacks still running skip their UI update. The ffmpeg
            // copy is deleted only if it was extracted at startup.
            _closing = true;
            _Play(FramePlayer.PlayDirection.Stop);
            if (_ffmpeg_extracted)
            {
                FFMPEGResource.DeleteFFMPEG(_ffmpeg_path);
            }
        }

        #endregion
    }
}
