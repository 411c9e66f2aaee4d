/*
 * Turns a PictureBox into a push button. It shows an up image, swaps to a down image while the
 * mouse is pressed, and raises Clicked with the PictureBox when the mouse is released over it.
 * Both constructors lead into InitButtons, which stores the images and attaches the mouse
 * handlers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace ValriRen.Utilities.UI
{
    public class CustomButton
    {
        private PictureBox _picturebox;
        private Image _b_down_image;
        private Image _b_up_image;

        public event CustomButtonClicked Clicked;

        public CustomButton(PictureBox picturebox, string down_image, string up_image)
        {
            // Empty names are replaced with a placeholder so Path.GetFullPath receives a non-empty
            // path; if no file exists at that path, LoadImage supplies the error image.
            if (String.IsNullOrEmpty(down_image))
                down_image = "not supplied";
            if (String.IsNullOrEmpty(up_image))
                up_image = "not supplied";
            string down_image_path = Path.GetFullPath(down_image);
            string up_image_path = Path.GetFullPath(up_image);

            this.InitButtons(picturebox, this.LoadImage(down_image_path), this.LoadImage(up_image_path));
        }

        private void InitButtons(PictureBox picturebox, Image down_image, Image up_image)
        {
            this._b_down_image = down_image;
            this._b_up_image = up_image;

            this._picturebox = picturebox;
            picturebox.MouseDown += new MouseEventHandler(_picturebox_MouseDown);
            picturebox.MouseUp += new MouseEventHandler(_picturebox_MouseUp);
            picturebox.MouseLeave += new System.EventHandler(this._picturebox_MouseLeave);
            picturebox.BackgroundImageLayout = ImageLayout.Stretch;
            picturebox.BackgroundImage = _b_up_image;
            picturebox.Cursor = Cursors.Hand;
        }

        public CustomButton(PictureBox picturebox, Image down_image, Image up_image)
        {
            this.InitButtons(picturebox, down_image, up_image);
        }

        #region Image Loaders

        /// <summary>
        /// Returns the image in the file, or the ErrorImage of a new PictureBox when the file does
        /// not exist.
        /// </summary>
        private Image LoadImage(string image_file)
        {
            Image img;
            if (!System.IO.File.Exists(image_file))
            {
                PictureBox pb = new PictureBox();
                img = pb.ErrorImage;
            }
            else
            {
                img = Image.FromFile(image_file);
            }
            return img;
        }
        #endregion

        #region Control Events

        /// <summary>
        /// Restores the up image when the pointer leaves, so a press that is dragged off the
        /// control does not stay drawn as down.
        /// </summary>
        void _picturebox_MouseLeave(object sender, System.EventArgs e)
        {
            this._picturebox.BackgroundImage = this._b_up_image;
        }

        void _picturebox_MouseUp(object sender, MouseEventArgs e)
        {
            this._picturebox.BackgroundImage = this._b_up_image;

            // e.Location is in the control's client coordinates, so a rectangle at the origin with
            // the control's size tests whether the release happened over the button; a release
            // outside raises no click.
            Rectangle area = new Rectangle(new Point(0, 0), this._picturebox.Size);

            if (area.Contains(e.Location))
            {
                if (this.Clicked != null)
                    this.Clicked(this._picturebox);
            }
        }

        void _picturebox_MouseDown(object sender, MouseEventArgs e)
        {
            this._picturebox.BackgroundImage = this._b_down_image;
        }
        #endregion

    }

}
