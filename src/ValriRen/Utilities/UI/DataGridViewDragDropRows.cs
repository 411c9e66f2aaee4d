using System;
using System.Windows.Forms;
using System.Drawing;

namespace ValriRen.Utilities.UI
{
    /// <summary>
    /// Lets the user reorder grid rows by dragging with the left button. The handlers stay attached
    /// to the grid.
    /// </summary>
    public class DataGridViewDragDropRows
    {
        private Rectangle dragBoxFromMouseDown;
        private int rowIndexFromMouseDown;
        private int rowIndexOfItemUnderMouseToDrop;

        private DataGridView _data_grid_view;

        public DataGridViewDragDropRows(DataGridView data_grid_view)
        {
            this._data_grid_view = data_grid_view;
            this._data_grid_view.AllowDrop = true;


            this._data_grid_view.MouseMove += new MouseEventHandler(_data_grid_view_MouseMove);
            this._data_grid_view.MouseDown += new MouseEventHandler(_data_grid_view_MouseDown);
            this._data_grid_view.DragOver += new DragEventHandler(_data_grid_view_DragOver);
            this._data_grid_view.DragDrop += new DragEventHandler(_data_grid_view_DragDrop);
        }

        private void _data_grid_view_DragDrop(object sender, DragEventArgs e)
        {
            // Drag coordinates are in screen space; HitTest needs client coordinates.
            Point clientPoint = _data_grid_view.PointToClient(new Point(e.X, e.Y));
            // A drop on a header or on empty space gives -1 and moves nothing.
            rowIndexOfItemUnderMouseToDrop = _data_grid_view.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

            if (e.Effect == DragDropEffects.Move)
            {
                // Null when the dragged data is not a DataGridViewRow. The target index is taken
                // before the removal. For example, dragging B onto D in A,B,C,D,E gives A,C,D,B,E.
                DataGridViewRow rowToMove = e.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;
                int row_count = _data_grid_view.Rows.Count;
                // The new-row placeholder is neither a valid target nor a valid source.
                if (_data_grid_view.AllowUserToAddRows == true)
                {
                    // Decrement the row count by one, as the new row should not be used.
                    row_count = _data_grid_view.Rows.Count - 1;
                }

                if ((rowIndexOfItemUnderMouseToDrop > -1) && (rowIndexOfItemUnderMouseToDrop < row_count))
                {
                    /// NOTE - it is possible to drop this INTO
                    /// the NewRow, in which case, index 'row_count' will break. So
                    /// only do it if I have rowIndexFromMouseDown in the excluding range
                    /// etc.
                    
                    // A row of another grid is not moved here.
                    if (rowToMove != null && rowToMove.DataGridView == _data_grid_view && rowIndexFromMouseDown < row_count)
                    {
                        _data_grid_view.Rows.RemoveAt(rowIndexFromMouseDown);
                        _data_grid_view.Rows.Insert(rowIndexOfItemUnderMouseToDrop, rowToMove);
                    }
                }
            }
        
        }

        private void _data_grid_view_DragOver(object sender, DragEventArgs e)
        {
            // Every drag over the grid is offered as a move, whatever its source; DragDrop
            // discards data that is not a row.
            e.Effect = DragDropEffects.Move;
        }

        private void _data_grid_view_MouseDown(object sender, MouseEventArgs e)
        {
            // Get the index of the item the mouse is below.
            rowIndexFromMouseDown = _data_grid_view.HitTest(e.X, e.Y).RowIndex;
            
            if (rowIndexFromMouseDown != -1)
            {
                // Remember the point where the mouse down occurred. 
                // The DragSize indicates the size that the mouse can move 
                // before a drag event should be started.                
                Size dragSize = SystemInformation.DragSize;

                // Create a rectangle using the DragSize, with the mouse position being
                // at the center of the rectangle.
                dragBoxFromMouseDown = new Rectangle(new Point(
                                  e.X - (dragSize.Width / 2),
                                  e.Y - (dragSize.Height / 2)), dragSize);
            }
            else
            {
                // Reset the rectangle if the mouse is not over a row.
                dragBoxFromMouseDown = Rectangle.Empty;
            }
        }

        /// <summary>
        /// A drag starts only after a press on a row and a move outside the drag box. A press
        /// elsewhere empties the box, so rowIndexFromMouseDown is never -1 here.
        /// </summary>
        private void _data_grid_view_MouseMove(object sender, MouseEventArgs e)
        {
            // Proceed only if the left button is pressed.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // If the mouse moves outside the rectangle, start the drag.
                if (dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    // Proceed with the drag and drop.
                    DragDropEffects dropEffect = _data_grid_view.DoDragDrop(_data_grid_view.Rows[rowIndexFromMouseDown], DragDropEffects.Move);
                }            
            }
        }
    }
}
