/*
 * Holds one date to be marked on a MonthCalendarExtender together with how to draw it; colors left
 * as Color.Empty are not drawn.
 */
using System;
using System.Drawing;

namespace ValriRen.Utilities.UI
{
    public class HighlightedDates
    {
        public DateTime Date;
        public Color DateColor;
        public Color BoxColor;
        public Color BackgroundColor;
        public bool Bold;
        /// <summary>
        /// Grid cell set by MonthCalendarExtender, where X is the row and Y the column.
        /// </summary>
        public Point Position = new Point(0, 0);
        /// <summary>
        /// MonthCalendarExtender sets this to false when the date lies outside the displayed range.
        /// </summary>
        public bool IsVisible = true;        

        public HighlightedDates()
        {
        }

        /// <summary>
        /// Bold is on and no colors are set, so only the day number is drawn, in bold.
        /// </summary>
        public HighlightedDates(DateTime date)
        {
            this.Date = date;
            this.DateColor = this.BoxColor = this.BackgroundColor = Color.Empty;
            this.Bold = true;
        }
        public HighlightedDates(DateTime date, Color dateColor, bool bold)
        {
            this.Date = date;
            this.DateColor = dateColor;
            this.BoxColor = this.BackgroundColor = Color.Empty;
            this.Bold = bold;
        }

        public HighlightedDates(DateTime date, Color dateColor, Color boxColor, Color backgroundColor, bool bold)
        {
            this.Date = date;
            this.DateColor = dateColor;
            this.BoxColor = boxColor;
            this.BackgroundColor = backgroundColor;
            this.Bold = bold;
        }

    }
}
