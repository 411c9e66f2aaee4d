/*
 * Tests four controls without real input: the protected On... handlers are called through
 * Reflect.Raise. MonthCalendarExtender must place highlighted dates on the grid of the shown
 * month, and DataGridViewDragDropRows must move a dragged row within its own grid.
 * DataGridViewProgressColumn must paint a bar as wide as the cell's percentage, and
 * RubberBandReversableFrame must report the dragged rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ValriRen.Utilities.UI;
using Xunit;
using static Tests.Reflect;

namespace Tests.ValriRen
{
    public class CalendarAndGridTests
    {
        [Fact]
        public void HighlightedDatesArePlacedInTheShownMonthAndPainted()
        {
            DateTime shown = new DateTime(2024, 1, 17);
            // One date in the shown January with colors and bold set, and one in June with only a
            // date.
            HighlightedDates inside = new HighlightedDates(new DateTime(2024, 1, 10), Color.Red, Color.Blue, Color.Yellow, true);
            HighlightedDates outside = new HighlightedDates(new DateTime(2024, 6, 1));
            using (Form form = new Form())
            {
                MonthCalendarExtender calendar = new MonthCalendarExtender(new List<HighlightedDates>());
                // A fixed font keeps the calendar's cell layout the same from run to run.
                calendar.Font = new Font(FontFamily.GenericMonospace, 8F);
                form.Controls.Add(calendar);
                calendar.SetDate(shown);
                form.Show();
                // The dates are set after the form is shown, when the calendar's display range is
                // known.
                calendar.SetDates(new List<HighlightedDates> { inside, outside });

                // Position holds the week row plus one and the weekday column. If the display
                // starts 10 days before the date, that gives (2, 3).
                TimeSpan offset = inside.Date - calendar.GetDisplayRange(false).Start;
                Assert.True(inside.IsVisible);
                Assert.Equal(new Point(offset.Days / 7 + 1, offset.Days % 7), inside.Position);
                Assert.False(outside.IsVisible);
                // The June date lies outside the shown range, so it is not visible; it is bold by
                // default.
                Assert.True(outside.Bold);

                using (Bitmap bitmap = new Bitmap(calendar.Width, calendar.Height))
                {
                    // Painting the highlights to a bitmap must run without error; no pixels are
                    // checked.
                    calendar.DrawToBitmap(bitmap, new Rectangle(Point.Empty, calendar.Size));
                }
                // Setting dates from a template with false as its last argument turns off the
                // today circle.
                calendar.SetDates(new[] { new DateTime(2024, 1, 11) }, new HighlightedDates(DateTime.MinValue, Color.Green, false));
                Assert.False(calendar.ShowTodayCircle);
            }
        }

        [Fact]
        public void ARowDraggedOntoAnotherTakesItsPlace()
        {
            using (Form form = new Form { ClientSize = new Size(300, 300) })
            {
                DataGridView grid = new DataGridView { Dock = DockStyle.Fill };
                grid.Columns.Add("Name", "Name");
                foreach (string name in new[] { "A", "B", "C", "D", "E" })
                {
                    grid.Rows.Add(name);
                }
                form.Controls.Add(grid);
                form.Show();
                // The constructor hooks the grid's events and turns on AllowDrop.
                new DataGridViewDragDropRows(grid);
                Assert.True(grid.AllowDrop);

                // Row B, index 1, is dragged onto row D, index 3. B takes D's place and the rows
                // between move up, giving A C D B E.
                Rectangle b = grid.GetRowDisplayRectangle(1, false), d = grid.GetRowDisplayRectangle(3, false);
                Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, b.X + 5, b.Y + 5, 0));
                Point drop = grid.PointToScreen(new Point(d.X + 5, d.Y + 5));
                // Drag events carry screen coordinates, so the drop point is converted from the
                // grid's client coordinates.
                DragEventArgs over = new DragEventArgs(new DataObject(grid.Rows[1]), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.None);
                Raise(grid, "OnDragOver", over);
                Assert.Equal(DragDropEffects.Move, over.Effect);
                Raise(grid, "OnDragDrop", over);

                Assert.Equal(new[] { "A", "C", "D", "B", "E" }, Names(grid));
                // Data that is not a row is ignored, so the order stays as it was.
                Raise(grid, "OnDragDrop", new DragEventArgs(new DataObject("text"), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
                Assert.Equal(new[] { "A", "C", "D", "B", "E" }, Names(grid));
                // A row of another grid is left where it is.
                DataGridView other = new DataGridView();
                other.Columns.Add("Name", "Name");
                other.Rows.Add("X");
                Raise(grid, "OnDragDrop", new DragEventArgs(new DataObject(other.Rows[0]), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
                Assert.Equal(new[] { "A", "C", "D", "B", "E" }, Names(grid));
            }
        }

        static string[] Names(DataGridView grid)
        {
            List<string> names = new List<string>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (!row.IsNewRow)
                {
                    names.Add((string)row.Cells[0].Value);
                }
            }
            return names.ToArray();
        }

        [Fact]
        public void ProgressCellsDrawABarAsWideAsTheirPercentage()
        {
            using (Form form = new Form { ClientSize = new Size(300, 200) })
            {
                // The column is 200 pixels wide, and 50 percent fills about 100 of them. The pixel
                // at 80 lies in the bar and the one at 120 does not, and a value of 0 draws no
                // bar.
                DataGridView grid = new DataGridView { Dock = DockStyle.Fill, RowHeadersVisible = false, AllowUserToAddRows = false };
                grid.Columns.Add(new DataGridViewProgressColumn { Name = "Done", Width = 200 });
                grid.Rows.Add(new object[] { 50 });
                grid.Rows.Add(new object[] { 0 });
                form.Controls.Add(grid);
                form.Show();
                // Clearing the current cell stops the selection highlight from painting over the
                // first row's pixels.
                grid.CurrentCell = null;

                Rectangle cell = grid.GetCellDisplayRectangle(0, 0, false);
                using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                {
                    grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));
                    Color bar = Color.FromArgb(163, 189, 242);
                    Assert.Equal(bar.ToArgb(), bitmap.GetPixel(cell.X + 80, cell.Y + cell.Height / 2).ToArgb());
                    Assert.NotEqual(bar.ToArgb(), bitmap.GetPixel(cell.X + 120, cell.Y + cell.Height / 2).ToArgb());
                    Rectangle empty = grid.GetCellDisplayRectangle(0, 1, false);
                    Assert.NotEqual(bar.ToArgb(), bitmap.GetPixel(empty.X + 80, empty.Y + empty.Height / 2).ToArgb());
                }
                // The formatted value is the painted bar as a Bitmap, not the number.
                Assert.IsType<Bitmap>(grid.Rows[0].Cells[0].FormattedValue);
            }
        }

        [Fact]
        public void ADraggedBandIsReportedNormalised()
        {
            using (Form form = new Form { ClientSize = new Size(300, 300) })
            {
                form.Show();
                RubberBandReversableFrame band = new RubberBandReversableFrame(form);
                List<Rectangle> bands = new List<Rectangle>();
                band.RubberBandDrawCompleted += (s, e) => bands.Add(e.BandRectangle);

                // The drag starts at (50, 50) and ends at (20, 30), up and to the left, and is
                // reported as a rectangle from (20, 30) with positive size 30 by 20. The move and
                // release at (900, 900), outside the 300-pixel form, do not change it, and a click
                // without movement reports no band.
                Raise(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 50, 0));
                Raise(form, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 40, 45, 0));
                Raise(form, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 20, 30, 0));
                Raise(form, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 900, 900, 0));
                Raise(form, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 900, 900, 0));
                Raise(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Raise(form, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));

                Assert.Equal(new[] { new Rectangle(20, 30, 30, 20) }, bands);
            }
        }
    }
}
