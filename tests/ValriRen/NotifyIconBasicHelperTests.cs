using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ValriRen.Utilities.UI;
using Xunit;

namespace Tests.ValriRen
{
    public class NotifyIconBasicHelperTests
    {
        static NotifyIcon Icon(NotifyIconBasicHelper helper)
        {
            return (NotifyIcon)typeof(NotifyIconBasicHelper).GetField("_notify_icon_control", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(helper);
        }

        [Fact]
        public void TheFormGoesToTheTrayOnLoadOrMinimiseAndADoubleClickBringsItBack()
        {
            using (Form form = new Form { Text = "Recorder" })
            {
                NotifyIconBasicHelper helper = new NotifyIconBasicHelper(form) { HideFormOnLoad = true };
                NotifyIcon icon = Icon(helper);
                Assert.Equal("Recorder", icon.Text);
                form.Show();
                Application.DoEvents();
                Assert.False(form.Visible);
                Assert.True(icon.Visible);

                typeof(NotifyIcon).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(icon, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
                Assert.True(form.Visible);
                Assert.False(icon.Visible);
            }
            // Without a window manager nothing minimises a shown window here, so the form is
            // minimised before it has a window and its Resize is raised.
            using (Form form = new Form())
            {
                NotifyIconBasicHelper helper = new NotifyIconBasicHelper(form);
                form.WindowState = FormWindowState.Minimized;
                typeof(Form).GetMethod("OnResize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { System.EventArgs.Empty });
                Assert.False(form.Visible);
                Assert.True(Icon(helper).Visible);
            }
        }

        [Fact]
        public void ClosingAsksFirstAndNoKeepsTheFormOpen()
        {
            using (Form form = new Form { Text = "Recorder" })
            {
                NotifyIconBasicHelper helper = new NotifyIconBasicHelper(form) { OnClosingMessage = true, OnClosingText = "Really?" };
                form.Show();
                bool asked = false;
                Timer timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Text == "Recorder");
                    if (box != null)
                    {
                        timer.Stop();
                        asked = true;
                        box.Controls.OfType<Button>().Single(b => b.Text == "No").PerformClick();
                    }
                };
                timer.Start();

                form.Close();

                timer.Dispose();
                Assert.True(asked);
                Assert.True(form.Visible);
                helper.OnClosingMessage = false;
                form.Close();
                Assert.False(Icon(helper).Visible);
            }
        }
    }
}
