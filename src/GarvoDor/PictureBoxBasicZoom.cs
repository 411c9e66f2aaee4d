/*
 * Wraps an existing PictureBox in an auto-scrolling CustomPanel that takes its place in the
 * parent, and zooms by resizing the box while the image stretches to fit. Double-click and
 * wheel-up grow it by 1.1. Wheel-down shrinks it, or fits it back once it is no wider than the
 * panel, and right-click fits it back too. _zoomed records whether the size differs from the
 * fitted size, and parent resizing depends on it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
namespace GarvoDor
{
  public class CustomPanel : Panel
  {
    /// <summary>
    /// Returning the current scroll origin keeps the view in place when the picture box gets focus,
    /// instead of scrolling it into view.
    /// </summary>
    protected override System.Drawing.Point ScrollToControl(Control activeControl)
    {
      return DisplayRectangle.Location;
    }
  }
  public class PictureBoxBasicZoom
  {
    private PictureBox _picturebox;
    /// <summary>
    /// Growth is allowed while the box is less than six whole panel widths wide.
    /// </summary>
    private int _max_zoom_multiple = 6;
    private double _ratio = 1.1;
    private CustomPanel _panel = new CustomPanel();
    private bool _zoomed;
    public bool EnableZooming { get; set; }
    public PictureBoxBasicZoom(PictureBox picturebox)
    {
      this.EnableZooming = true;
      this._picturebox = picturebox;
      // The picture box must already have a parent. After the move below, _picturebox.Parent is
      // the panel, so every later Parent reference, including the Resize subscription, means the
      // panel.
      _picturebox.Parent.Controls.Add(_panel);
      _panel.Dock = DockStyle.Fill;
      _picturebox.Parent.Controls.Remove(_picturebox);
      _panel.Controls.Add(_picturebox);
      _panel.AutoScroll = true;
      _picturebox.Location = new System.Drawing.Point(0, 0);
      _picturebox.SizeMode = PictureBoxSizeMode.StretchImage;

      _picturebox.MouseDoubleClick +=new MouseEventHandler(_picturebox_MouseDoubleClick);
      _picturebox.MouseClick += new MouseEventHandler(_picturebox_MouseClick);
      _picturebox.Parent.Resize += new EventHandler(Parent_Resize);
      _picturebox.MouseEnter += new EventHandler(_picturebox_MouseEnter);
      _picturebox.MouseWheel += new MouseEventHandler(_picturebox_MouseWheel);


      _ResetSize();

      ToolTip tooltip = new ToolTip();
      tooltip.SetToolTip(_picturebox, "Left Double click on the image to zoom in,"+ Environment.NewLine
                                      +"Right Click to restore the image to its normal size."+ Environment.NewLine
                                      +"Or use the mouse wheel to zoom in and out");
      tooltip.ToolTipTitle = "Image Zoom Instructions";
    }

    void _picturebox_MouseWheel(object sender, MouseEventArgs e)
    {
      if (e.Delta > 0)
      {
        _ZoomImage(_ratio, true);
      }
      else
      {
        _ZoomImage(_ratio, false);
      }
    }

    void _picturebox_MouseEnter(object sender, EventArgs e)
    {
      // Focus is needed for wheel events to reach the picture box.
      this._picturebox.Focus();
    }

    void Parent_Resize(object sender, EventArgs e)
    {
      if (EnableZooming)
      {
        if (!_zoomed)
        {
          ((Panel)_picturebox.Parent).AutoScroll = false;
          // Scrollbars are switched off while fitting so they do not reduce the ClientSize used
          // for the new size.
          _ResetSize();
          ((Panel)_picturebox.Parent).AutoScroll = true;
      }
        else
        {
          // A zoomed image is only refitted once the panel has grown wider than it.
          if (_picturebox.Width < _picturebox.Parent.ClientSize.Width)
          {
            _ResetSize();
          }
        }
      }
    }

    private void _picturebox_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        _ZoomImage(_ratio, true);
      }
    }
    private void _ZoomImage(double ratio, bool zoom_in)
    {
      if (EnableZooming)
      {
        if (zoom_in)
        {
          this._zoomed = true;
          // A 1200-wide box in a 400-wide panel gives 3, so it grows to 1320, and growth stops
          // once the width reaches 2400.
          int zoom_times = (int)(this._picturebox.Width / (double)this._picturebox.Parent.ClientSize.Width);
          if (zoom_times < _max_zoom_multiple)
          {
          _picturebox.Size = new Size(
                                    (int)(_picturebox.Width * ratio),
                                    (int)(_picturebox.Height * ratio));
        }
        }
        else
        {
          Size s = _picturebox.Size;
          // A 440-wide box in a 400-wide panel shrinks to 400, and the next wheel-down fits it
          // exactly.
          if (s.Width > _picturebox.Parent.ClientSize.Width)
          {
            this._zoomed = true;
            _picturebox.Size = new Size((int)(_picturebox.Width / ratio),
                                        (int)(_picturebox.Height / ratio));
          }
          else
          {
            _ResetSize();
          }
        }
      }
    }
    private void _ResetSize()
    {
      this._zoomed = false;
      // Fills the panel's client area, and the stretch mode does not keep the image's aspect
      // ratio.
      _picturebox.Size = new Size(_picturebox.Parent.ClientSize.Width,
                                         _picturebox.Parent.ClientSize.Height);
    }
    public void Reset()
    {
      _ResetSize();
    }
    private void _picturebox_MouseClick(object sender, MouseEventArgs e)
    {
      if (EnableZooming)
      {
        if (e.Button == MouseButtons.Right)
        {
          _ResetSize();
          // Forces an immediate redraw at the fitted size.
          _picturebox.Refresh();
        }
      }
    }

  }
}
