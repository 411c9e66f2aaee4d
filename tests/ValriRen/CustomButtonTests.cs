/*
 * Tests that the custom button fires Clicked only when the left button is released inside the
 * picture box. The release is simulated through a subclass.
 */
using System.Drawing;
using System.Windows.Forms;
using ValriRen.Utilities.UI;
using Xunit;

namespace Tests.ValriRen
{
    public class CustomButtonTests
    {
        class TestPictureBox : PictureBox
        {
            /// <summary>
            /// The subclass exposes the protected OnMouseUp so a left-button release can be sent at
            /// any point.
            /// </summary>
            public void Release(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        [Fact]
        public void ClickedOnlyOnAReleaseInsideThePicture()
        {
            using (TestPictureBox box = new TestPictureBox { Size = new Size(40, 20) })
            {
                CustomButton button = new CustomButton(box, new Bitmap(1, 1), new Bitmap(1, 1));
                int clicks = 0;
                object clicked_sender = null;
                button.Clicked += sender => { clicks++; clicked_sender = sender; };

                // The box is 40 wide, so x = 50 falls outside it and counts no click. x = 10 is
                // inside and counts one.
                box.Release(50, 10);
                Assert.Equal(0, clicks);
                box.Release(10, 10);
                Assert.Equal(1, clicks);
                Assert.Same(box, clicked_sender);
            }
        }
    }
}
