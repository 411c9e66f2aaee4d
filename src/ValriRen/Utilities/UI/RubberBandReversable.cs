/*
 * Lets the user drag a rubber band rectangle over a control and reports the result.
 * RubberBandReversableFrame hooks the container's mouse events. MouseDown records the start point,
 * MouseMove erases the previous inverted frame and draws a new one, and MouseUp erases the last
 * frame and raises RubberBandDrawCompleted with the rectangle in the container's client
 * coordinates. A press and release with no move in between raises nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using System;

namespace ValriRen.Utilities.UI
{
    #region RubberBandEventArgs
    public class RubberBandEventArgs : System.EventArgs
    {
        // This structure defines the dimension and location of the
        // band which has been drawn on the screen.
        public Rectangle BandRectangle;

        public bool Cancel = false;

        public RubberBandEventArgs(Rectangle rect)
        {
            this.BandRectangle = rect;
        }
    } // RubberBandEventArgs
    #endregion

    public class RubberBandReversableFrame
    {
        /// <summary>
        /// True between MouseDown and MouseUp; MouseMove draws only while it is set.
        /// </summary>
        private bool _have_mouse = false;
        private Control _container;
        private Point _original_point = new Point();
        /// <summary>
        /// Corner of the frame currently on screen; an X of -1 means no frame has been drawn since
        /// the press.
        /// </summary>
        private Point _last_point = new Point();

        #region event stuff
        public delegate void RubberBandDrawCompletedDelegate(object sender, RubberBandEventArgs e);
        public event RubberBandDrawCompletedDelegate RubberBandDrawCompleted;
        #endregion

        #region constructor
        public RubberBandReversableFrame(Control container)
        {
            this._container = container;
            this._container.MouseDown += new MouseEventHandler(container_MouseDown);
            this._container.MouseUp += new MouseEventHandler(container_MouseUp);
            this._container.MouseMove += new MouseEventHandler(container_MouseMove);
        }
        #endregion

        #region mouse agent
        void container_MouseMove(object sender, MouseEventArgs e)
        {
            Point current_point = new Point(e.X, e.Y);
            if (this._have_mouse)
            {
                // Moves outside the client area are ignored, so the frame stays at the last point
                // inside it.
                if (this._container.ClientRectangle.Contains(current_point))
                {
                    // DrawReversibleFrame inverts pixels, so drawing the same frame again erases
                    // it; the old frame is removed before the new one is drawn.
                    if (_last_point.X != -1)
                    {
                        this.MyDrawReversibleRectangle(this._original_point, this._last_point);
                    }
                    this._last_point = current_point;
                    this.MyDrawReversibleRectangle(this._original_point, current_point);
                }
            }
        }

        void container_MouseUp(object sender, MouseEventArgs e)
        {
            this._have_mouse = false;
            if (this._last_point.X != -1)
            {
                Point mouse_position = new Point(e.X, e.Y);
                // The band runs from the press point to the last drawn point, not the release
                // point; dragging up or left gives a negative size here.
                Size size = new Size(this._last_point.X - this._original_point.X, this._last_point.Y - this._original_point.Y);
                Rectangle rect = new Rectangle(this._original_point, size);

                this.MyDrawReversibleRectangle(this._original_point, this._last_point);

                // A drag from (50, 40) back to (20, 10) gives size (-30, -30), which becomes X 20,
                // Y 10, width 30, height 30.
                rect = this.ReverseBackwardDrawnRectangle(rect);
                // Client notification stuff.
                if (this.RubberBandDrawCompleted != null)
                {
                    RubberBandEventArgs args = new RubberBandEventArgs(rect);
                    args.BandRectangle = rect;
                    this.RubberBandDrawCompleted(this, args);
                }
            }
        }

        void container_MouseDown(object sender, MouseEventArgs e)
        {
            this._have_mouse = true;
            this._original_point.X = e.X;
            this._original_point.Y = e.Y;
            this._last_point.X = -1;
            this._last_point.Y = -1;
        }
        #endregion

        #region draw rectangle
        /// <summary>
        /// Converts both points to screen coordinates, as DrawReversibleFrame expects, and orders
        /// them so width and height are never negative.
        /// </summary>
        private void MyDrawReversibleRectangle(Point p1, Point p2)
        {
            Rectangle r = new Rectangle();
            p1 = this._container.PointToScreen(p1);
            p2 = this._container.PointToScreen(p2);
            if (p1.X < p2.X)
            {
                r.X = p1.X;
                r.Width = p2.X - p1.X;
            }
            else
            {
                r.X = p2.X;
                r.Width = p1.X - p2.X;
            }
            if (p1.Y < p2.Y)
            {
                r.Y = p1.Y;
                r.Height = p2.Y - p1.Y;
            }
            else
            {
                r.Y = p2.Y;
                r.Height = p1.Y - p2.Y;
            }
            ControlPaint.DrawReversibleFrame(r, Color.Black, FrameStyle.Thick);
        }

        /// <summary>
        /// Shifts the origin by any negative height or width and makes that size positive, so the
        /// rectangle covers the same area.
        /// </summary>
        private Rectangle ReverseBackwardDrawnRectangle(Rectangle rect)
        {
            if (rect.Height < 0 || rect.Width < 0)
            {
                if (rect.Height < 0)
                {
                    rect.Y = rect.Y + rect.Height;
                    rect.Height = System.Math.Abs(rect.Height);
                }
                if (rect.Width < 0)
                {
                    rect.X = rect.X + rect.Width;
                    rect.Width = System.Math.Abs(rect.Width);
                }
            }
            return rect;
        }
        #endregion
    }
}
