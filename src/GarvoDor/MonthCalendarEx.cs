/*
 * Extends MonthCalendar to draw HighLightDates as light-filled cells with maroon day numbers.
 * WndProc calls OnPaint itself after each native WM_PAINT, so the overlay lands on top of the
 * control's own drawing. OnPaint finds the day grid by probing HitTest down a fixed column at x
 * 25. It splits the grid into 7 columns, or 8 with week numbers, and 6 rows, then places each date
 * by its day offset from the start of the displayed range.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
namespace GarvoDor
{
  public class MonthCalendarEx : MonthCalendar
  {

    /// <summary>
    /// The Windows paint message number.
    /// </summary>
    protected static int WM_PAINT = 0x0F;
    private List<DateTime> _HighLightDates = new List<DateTime>();
    public List<DateTime> HighLightDates
    {
      get
      {
        return _HighLightDates;
      }
      set
      {
        _HighLightDates = value;
      }
    }
    protected override void WndProc(ref Message m)
    {
      // Native drawing runs first so the highlights are painted over it.
      base.WndProc(ref m);
      if (m.Msg == WM_PAINT)
      {
        using (Graphics g = Graphics.FromHwnd(this.Handle))
        {
          PaintEventArgs e = new PaintEventArgs(g, new Rectangle(0, 0, this.Width, this.Height));
          this.OnPaint(e);
        }
      }
    }
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Graphics g = e.Graphics;

      int week = 0,
          weekday = 0,
          gridtop = 0,
          gridbottom = this.Height,
          cellwidth = 0,
          cellheight = 0;
      if (HighLightDates.Count > 0)
      {
        // With false the range also includes the leading and trailing days of neighbouring months
        // shown in the grid, so a day offset from Start maps directly to a cell.
        SelectionRange selection = this.GetDisplayRange(false);
        // only keep the dates that fall inside the displayed range
        List<DateTime> listofdates = new List<DateTime>();
        foreach (DateTime date in HighLightDates)
        {
          if (date >= selection.Start && date <= selection.End)
          {
            listofdates.Add(date);
          }
        }
        if (listofdates.Count > 0)
        {
          // Moves down from the top until the probe hits a day cell, stopping at Height if none is
          // found.
          while (HitTest(25, gridtop).HitArea != MonthCalendar.HitArea.PrevMonthDate &&
                 HitTest(25, gridtop).HitArea != MonthCalendar.HitArea.Date &&
                 gridtop < this.Height)
          {
            gridtop++;
          }

          // Moves up from the bottom until the probe hits a day cell.
          while (HitTest(25, gridbottom).HitArea != MonthCalendar.HitArea.NextMonthDate &&
                 HitTest(25, gridbottom).HitArea != MonthCalendar.HitArea.Date &&
                 gridbottom >= 0)
          {
            gridbottom--;
          }
          // Nothing is drawn unless both grid edges were found.
          if (gridtop > 0 && gridbottom > 0)
          {
            const int numberofweekcolumns = 7;
            cellwidth = this.Width / (this.ShowWeekNumbers ? numberofweekcolumns + 1: numberofweekcolumns);
            // The grid always has six week rows.
            cellheight = (int)((gridbottom - gridtop) / 6f);
            using (Brush b = new SolidBrush(Color.FromArgb(255, Color.FromArgb(255, 240, 240))))
            {
              foreach (DateTime date in listofdates)
              {
                week = 0;
                weekday = 0;
                // numbers of weeks between dates.

                week = (date.Subtract(selection.Start).Days / numberofweekcolumns);
                // An offset of 10 days gives week 1, weekday 3, so the second row, fourth cell.
                weekday = (date.Subtract(selection.Start).Days % numberofweekcolumns);

                // start the drawing at weekday
                Rectangle rect = new Rectangle((weekday + (ShowWeekNumbers ? 1 : 0)) * cellwidth + 2, gridtop + week * cellheight + 1, cellwidth - 2, cellheight - 2);
                // The offsets and the smaller size leave the cell borders untouched.
                g.FillRectangle(b, rect);
                bool isbolded = false;
                // The comparison uses the full DateTime, so a bolded date with a time part does
                // not match.
                foreach (DateTime boldeddate in BoldedDates)
                {
                  if (boldeddate == date)
                  {
                    isbolded = true;
                  }
                }
                using (Font font = new Font(this.Font, (isbolded ? FontStyle.Bold : FontStyle.Regular)))
                {
                  TextRenderer.DrawText(g, date.Day.ToString(), font, rect, Color.FromArgb(255, Color.Maroon), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
              }
            }
          }
        }
      }
    }
  }
}
