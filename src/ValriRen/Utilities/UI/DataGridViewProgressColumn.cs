/*
 * Supplies a grid column whose cells draw an integer percentage as a filled bar with an "N%" label
 * instead of an image. The cell keeps its image-cell base but hands it a shared blank bitmap as
 * the formatted value, lets the base paint everything except the content foreground, and then
 * draws the bar and text itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

#region Namespaces

using ValriRen.Utilities.StringManipulation;

#endregion


namespace ValriRen.Utilities.UI
{
    public class DataGridViewProgressColumn : DataGridViewImageColumn 
	{
        public DataGridViewProgressColumn()
        {
            // New cells in the column are cloned from this template.
            this.CellTemplate = new DataGridViewProgressCell();
        }
    }

    class DataGridViewProgressCell : DataGridViewImageCell
    {
        static Image emptyImage;
        
        static DataGridViewProgressCell()
        {
            // One single-pixel bitmap is created once and shared by every cell.
            emptyImage = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
        }
        
        public DataGridViewProgressCell()
            : base()
        {
            this.ValueType = typeof(int);
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return emptyImage;
        }

        protected override void Paint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            int i = 0;
            if (value != null)
            {
                // The value must be a boxed int; null is treated as 0.
                i = (int)value;
            }
            // 45 gives 0.45; on a 104-pixel-wide cell the bar is 0.45 * 104 - 4 = 42.8, rounded to
            // 43 pixels, inset 2 pixels from the top left.
            float progress = (float)i / 100F;
            Brush backgroundBrush = new SolidBrush(cellStyle.BackColor);
            Brush foregroundBrush = new SolidBrush(cellStyle.ForeColor);

            // First paint everything else but the image.
            base.Paint(g, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            // Draw a bar with the specified height/width.
            if(progress > 0.0)
            {
                using (Brush barBrush = new SolidBrush(Color.FromArgb(163, 189, 242)))
                    g.FillRectangle(barBrush, cellBounds.X + 2, cellBounds.Y + 2, Convert.ToInt32(progress * cellBounds.Width - 4), cellBounds.Height - 4);
                g.DrawString(i.ToString() + "%", cellStyle.Font, foregroundBrush, (float) cellBounds.X + 6,(float) cellBounds.Y + 2);
            } 
            else
            {
                // Zero or negative values draw no bar, and their label is drawn only when the grid
                // has a current row, in the selection colour on that row.
                if (this.DataGridView.CurrentRow != null)
                {
                    if (this.DataGridView.CurrentRow.Index == rowIndex)
                    {
                        using (Brush selectionBrush = new SolidBrush(cellStyle.SelectionForeColor))
                            g.DrawString(i.ToString() + "%", cellStyle.Font, selectionBrush, (float)cellBounds.X + 6, (float)cellBounds.Y + 2);
                    }
                    else
                    {

                        g.DrawString(i.ToString() + "%", cellStyle.Font, foregroundBrush, (float)cellBounds.X + 6, (float)cellBounds.Y + 2);
                    }
                }
            }
            backgroundBrush.Dispose();
            foregroundBrush.Dispose();
        }
    }
}
