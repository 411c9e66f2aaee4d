/*
 * Tests NotifyIconBasicHelper, which pairs a form with a tray icon so that exactly one of the two
 * is visible at a time. The form goes to the tray when it loads (if HideFormOnLoad is set) or when
 * it is minimised. A double click on the icon brings it back. Closing can first ask for
 * confirmation, and the answer "No" keeps the form open. The tests reach the private icon field
 * and protected event raisers through the Reflect helper.
 */
using System.Windows.Forms;
using ValriRen.Utilities.UI;
using Xunit;

namespace Tests.ValriRen
{
    public class NotifyIconBasicHelperTests
    {
        /// <summary>
        /// Reads the helper's private NotifyIcon so the tests can check its Text and Visible.
        /// </summary>
        static NotifyIcon Icon(NotifyIconBasicHelper helper)
        {
            return Reflect.Field<NotifyIcon>(helper, "_notify_icon_control");
        }

        [Fact]
        public void TheFormGoesToTheTrayOnLoadOrMinimiseAndADoubleClickBringsItBack()
        {
            using (Form form = new Form { Text = "Recorder" })
            {
                NotifyIconBasicHelper helper = new NotifyIconBasicHelper(form) { HideFormOnLoad = true };
                NotifyIcon icon = Icon(helper);
                // The icon takes its tooltip text from the form's title.
                Assert.Equal("Recorder", icon.Text);
                form.Show();
                // Lets the pending Load handling run, and that handling hides the form.
                Application.DoEvents();
                Assert.False(form.Visible);
                Assert.True(icon.Visible);

                // Calls the icon's protected OnMouseDoubleClick to act as a left double click,
                // which shows the form and hides the icon again.
                Reflect.Raise(icon, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                Assert.True(form.Visible);
                Assert.False(icon.Visible);
            }
            // Without a window manager nothing minimises a shown window here, so the form is
            // minimised before it has a window and its Resize is raised.
            using (Form form = new Form())
            {
                NotifyIconBasicHelper helper = new NotifyIconBasicHelper(form);
                form.WindowState = FormWindowState.Minimized;
                Reflect.Raise(form, "OnResize", System.EventArgs.Empty);
                Assert.False(form.Visible);
                Assert.True(Icon(helper).Visible);
            }
        }

        [Fact]
        public void ClosingAsksFirstAndNoKeepsTheFormOpen()
        {
            using (Form form = new Form { Text = "Recorder" })
            {
                // With OnClosingMessage on, closing the form first shows a box with OnClosingText.
                NotifyIconBasicHelper helper = new NotifyIconBasicHelper(form) { OnClosingMessage = true, OnClosingText = "Really?" };
                form.Show();
                bool asked = false;

                // Answer runs form.Close, finds the dialog (a form other than this one whose title
                // is "Recorder") and presses its "No" button.
                Dialogs.Answer(f => f != form && f.Text == "Recorder", box =>
                {
                    asked = true;
                    Dialogs.Press(box, "No");
                }, form.Close);

                Assert.True(asked);
                // "No" cancels the close, so the form stays visible.
                Assert.True(form.Visible);
                // With the message off, Close goes through and the icon is hidden along with the
                // form.
                helper.OnClosingMessage = false;
                form.Close();
                Assert.False(Icon(helper).Visible);
            }
        }
    }
}
