using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Diagnostics;

namespace ValriRen.Utilities.UI
{
	/// <summary>
	/// This control extends the MonthCalendar control.
	/// </summary>
	/// <remarks>
	/// This control <b>ADDS</b> the functionality to support the highlighten dates.
	/// If you try to change the visual appearance of the MonthCalendar control,
	/// it will not work because it still uses the base-class versions.
	/// </remarks>
	public class MonthCalendarExtender : System.Windows.Forms.MonthCalendar
	{        
        /// <summary>
        /// Only the highlight paint reacts to this message. The base control still paints
        /// everything else itself.
        /// </summary>
        protected static int WM_PAINT = 0x0F;
        int _dayTop = 0;
        Rectangle _dayBox;
        SelectionRange _range;
        List<HighlightedDates> _highlightedDates = new List<HighlightedDates>();

        //---------------------------------------------------------------------
        public MonthCalendarExtender(List<HighlightedDates> highlighteddates)
        {
            // update
            this._MonthCalendarExtender(highlighteddates);
        }

        /// <summary>
        /// Each date is copied from the template's colours and Bold flag, so template must not be
        /// null.
        /// </summary>
        public MonthCalendarExtender(DateTime[] dates, HighlightedDates template)
        {
            // update
            this.SetDates(dates, template);
        }

        public void SetDates(List<HighlightedDates> highlighteddates)
        {
            this._MonthCalendarExtender(highlighteddates);
        }

        public void SetDates(DateTime[] dates, HighlightedDates template)
        {
            List<HighlightedDates> new_dates = new List<HighlightedDates>();
            // create the HighlightedDates using the same template
            for (int index = 0; index < dates.Length; index++)
            {
                HighlightedDates date = new HighlightedDates(dates[index], template.DateColor, template.BoxColor, template.BackgroundColor, template.Bold);
                new_dates.Add(date);
            }
            // update
            this._MonthCalendarExtender(new_dates);
        }

        /// <summary>
        /// Stores the list by reference, so the caller's HighlightedDates objects get their
        /// Position and IsVisible overwritten.
        /// </summary>
        private void _MonthCalendarExtender(List<HighlightedDates> highlighteddates)
        {
            this.ShowTodayCircle = false;
            this._highlightedDates = highlighteddates;
            this._range = this.GetDisplayRange(false);
            this.SetDayBoxSize();
            this.SetPosition(this._highlightedDates);
        }

        private void SetPosition(List<HighlightedDates> hlDates)
        {
            int row = 0;
            int col = 0;
            hlDates.ForEach(delegate(HighlightedDates date) 
            {                
                // Dates outside the displayed range, which includes the trailing days of adjacent
                // months, are hidden.
                if ((date.Date >= _range.Start) && (date.Date <= _range.End))
                {
                    TimeSpan delta = date.Date.Subtract(this._range.Start);
                    // Row 0 is left for the day-name header. For example, 9 days after the range
                    // start gives row 2, col 2.
                    row = delta.Days / 7 + 1; // Dived and floor, end as integer + start from the second two
                    col = delta.Days % 7; // Get modules from week
                    // The Point holds row in X and column in Y. OnPaint reads them back in that
                    // order.
                    date.Position = new Point(row, col);
                    date.IsVisible = true;
                }  
                else
                {
                    date.IsVisible = false;                                                 
                }
            });
        }
        // override this to handly the painting
        protected override void WndProc(ref Message m)
        {
            // Draws after the base paint so the highlights sit on top of the native calendar.
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT) //WM_PAINT 
            {
                // Paints through a Graphics taken from the handle because the native control does
                // not raise OnPaint by itself. It is released after each paint.
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    PaintEventArgs pe = new PaintEventArgs(g, new Rectangle(0, 0, this.Width, this.Height));
                    this.OnPaint(pe);
                }
            }
        }

        // override this to paint the highlighted dates
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            // Get the display range in this month
            this._range = this.GetDisplayRange(false);
            // Set day box size            
            this.SetDayBoxSize();
            // Set the position of all dates
            this.SetPosition(this._highlightedDates);
            // Use the higlightted dates our own way, cool
            this._highlightedDates.ForEach(delegate(HighlightedDates date) 
            {                
                if(date.IsVisible)
                {
                    // Each cell is dayBox wide and high. The +1 nudges it past the left border.
                    Rectangle backgroundRect = new Rectangle(
                        (date.Position.Y) * this._dayBox.Width + 1
                      , (date.Position.X) * this._dayBox.Height + this._dayTop
                      , this._dayBox.Width
                      , this._dayBox.Height
                    );
                    // Paint the highlighted dates backgrounds. If you set the backgournd colors to something else.
                    if (date.BackgroundColor != Color.Empty)
                    {
                        // Backgrounds and boxes are skipped for selected dates so the native
                        // selection highlight stays visible.
                        if(!IsSelected(date.Date))
                        {
                            using (Brush bgBrush = new SolidBrush(date.BackgroundColor))
                            {
                                g.FillRectangle(bgBrush, backgroundRect);
                            }
                        }
                    }
                    // batch up the date together. if you set the color to something else.
                    if (date.Bold || date.DateColor != Color.Empty)
                    {
                        Color dateColor = date.DateColor;
                        if (IsSelected(date.Date))
                        {
                            // Selected dates are drawn in white so they stand out against the
                            // selection fill.
                            dateColor = Color.White;
                        }
                        using (Font dateFont = new Font(this.Font, date.Bold ? FontStyle.Bold : FontStyle.Regular))
                        {
                            TextRenderer.DrawText(
                                g,
                                date.Date.Day.ToString(),
                                dateFont,
                                backgroundRect,
                                dateColor,
                                TextFormatFlags.HorizontalCenter);
                        }
                    }
                    // Draw rectangle around date. if you set the color to something else.
                    if (date.BoxColor != Color.Empty)
                    {
                        if (!IsSelected(date.Date))
                        {
                            using (Pen br = new Pen(date.BoxColor))
                            {
                                Rectangle drawBox = new Rectangle(
                                    (date.Position.Y) * this._dayBox.Width + 1
                                  , (date.Position.X) * this._dayBox.Height + this._dayTop
                                  , this._dayBox.Width
                                  , this._dayBox.Height
                                );
                                g.DrawRectangle(br, drawBox);
                            }
                        }
                    }
                }
            });
        }

        private bool IsSelected(DateTime date)
        {
            bool isSelected = false;
            if( (date.Date >= this.SelectionStart) && (date.Date <= this.SelectionEnd) )
            {
                    isSelected = true;
            }
            return isSelected;
        }

        // Set the day box sizes by detecting the size of the calendar itself. not very sure if this always correct. for me it's ok
        private void SetDayBoxSize()
        {            
            // Finds the day grid by hit testing at x=1: it walks down from _dayTop to the first
            // row of dates, then up from the bottom row of pixels.
            int curHeight = this.Height - 1;
            // Get down
            while (this.HitTest(1, this._dayTop).HitArea != HitArea.Date 
                && this.HitTest(1, this._dayTop).HitArea != HitArea.PrevMonthDate
                && this.HitTest(1, this._dayTop).HitArea != HitArea.WeekNumbers
                && this.HitTest(1, this._dayTop).HitArea != HitArea.Nowhere)
            {
                // _dayTop is never reset, so later calls resume from the row found before.
                this._dayTop++;
            }
            // Get up
            while (this.HitTest(1, curHeight).HitArea != HitArea.Date 
                && this.HitTest(1, curHeight).HitArea != HitArea.NextMonthDate
                && this.HitTest(1, curHeight).HitArea != HitArea.WeekNumbers
                && this.HitTest(1, curHeight).HitArea != HitArea.Nowhere)
            {
                curHeight--;
            }
            // set the size
            this._dayBox.Size = new Size(this.Width / 7, (curHeight - this._dayTop) / 6);
            Debug.WriteLine(this._dayBox.Size.ToString());
        }

	}
}
