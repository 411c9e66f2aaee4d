/*
 * Shows a modal WinForms dialog in which the user edits an ordered list of DataParsing criteria as
 * grid rows with Enable, Action, Value1 and Value2 columns. The constructor builds the form, grid
 * and buttons. Show(criteria) loads rows through SetCriteria and then opens the dialog. Apply
 * reads the rows back through GetCriteria into the Criteria property, which the caller reads after
 * an OK result. Action cells hold the display texts from DataParsing.GetText, and GetParseAction
 * maps them back to enum values. The form is disposed when the dialog closes, so one instance
 * serves a single Show.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ValriRen.Utilities.UI;
using System.Drawing;

namespace ValriRen.Utilities.StringManipulation.Parsing
{
    /// <summary>
    /// The grid is the working copy of the criteria while the dialog is open; _Criteria is only
    /// filled from it when Apply is pressed.
    /// </summary>
    public class DataParsingUI
    {
        #region Var Defines.
        // Define DataGridView columns to represent Action,Value1 and Value2.
        private const string COLUMN_ACTION = "Action";
        /// <summary>
        /// These constants are both the column Name and the header text, and every Cells[...]
        /// lookup in this class depends on them matching the names set in CustomizeDataGridView.
        /// </summary>
        private const string COLUMN_ENABLED = "Enable";
        private const string COLUMN_VALUE1 = "Value1";
        private const string COLUMN_VALUE2 = "Value2";

        /// <summary>
        /// Attached to the grid in the constructor. Row order matters because GetCriteria reads
        /// rows top to bottom and Parse applies criteria in that same order.
        /// </summary>
        private DataGridViewDragDropRows _draganddrop_rows;
        
        /// <summary>
        /// Null until Apply is pressed; Cancel leaves whatever it held before.
        /// </summary>
        private DataParsingCriteria[] _Criteria;
        #endregion

        #region Properties
        /// <summary>
        /// The constructor copies _Title into the form caption, so setting Title afterwards only
        /// changes the caption of the message boxes.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        /// <summary>
        /// Read-only; the only writer is the Apply handler.
        /// </summary>
        public DataParsingCriteria[] Criteria
        {
            get { return _Criteria; }
        }
        /// <summary>
        /// Copied onto the form in Show(), so it must be set before Show is called.
        /// </summary>
        public FormStartPosition StartPosition
        {
            get { return _StartPosition; }
            set { _StartPosition = value; }
        }
        #endregion

        #region Winform Control Variables
        private Form _form = new Form(); // Contains data grid
        private DataGridView _datagridview = new DataGridView(); // Contains syntax string parse action strings

        private Button _button_apply = new Button(); // Button to apply changes to the string to be parsed.
        private Button _button_cancel = new Button(); // Button to cancel and close the Parse Dialog.

        /// <summary>
        /// Used as the gap between the two buttons and, doubled, as the space kept between the grid
        /// and the buttons.
        /// </summary>
        private int _button_margin = 2; //Pixels to position the buttons with a margin for grid view
        #endregion

        private FormStartPosition _StartPosition = FormStartPosition.CenterParent;
        private string _Title = "Select Criteria";
        /// <summary>
        /// Starts true so a plain Show() without criteria reports no error; Show(criteria)
        /// overwrites it.
        /// </summary>
        private bool _set_criteria_success = true;

        #region Constructor
        /// <summary>
        /// The steps run in order: the grid is added and given its columns, the buttons are placed
        /// from the form's client area, and then the grid is shrunk so the buttons sit below it.
        /// </summary>
        public DataParsingUI()
        {
            _form.Width = 570;
            _form.Height = 170;
            _form.Text = _Title;

            _form.Controls.Add(_datagridview);
            CustomizeDataGridView();
            AddButtons(); // Customize after all controls have been added.
            // The grid was sized to the form's client area in CustomizeDataGridView; it loses the
            // 28 px button height plus 2 × 2 px margin, so 32 px in all.
            _datagridview.Size = new Size(_datagridview.Size.Width, _datagridview.ClientSize.Height - _button_apply.Size.Height - (_button_margin * 2));

            // Created only after the columns exist, so the helper works on a fully built grid.
            _draganddrop_rows = new DataGridViewDragDropRows(_datagridview);
            
            // Gives every new row a default Enabled value, so GetCriteria's bool cast finds a
            // value.
            _datagridview.RowsAdded += new DataGridViewRowsAddedEventHandler(_datagridview_RowsAdded);
            // Mono raises no RowsAdded for a row that the user adds, only UserAddedRow.
            _datagridview.UserAddedRow += (sender, e) => _datagridview_RowsAdded(sender, new DataGridViewRowsAddedEventArgs(e.Row.Index, 1));
            _datagridview.Visible = true;

            // The load error is reported from Shown because SetCriteria runs before ShowDialog and
            // the message should appear over the visible dialog.
            _form.Shown += new EventHandler(_form_Shown);
            _form.FormClosing += new FormClosingEventHandler(_form_FormClosing);
        }

        private void _form_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void _form_Shown(object sender, EventArgs e)
        {
            // SetCriteria also returns false for a null or empty array, so Show with no criteria
            // reports this error too.
            if (!_set_criteria_success)
            {
                MessageBox.Show("There was an error loading criteria", _Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only the first row of the added range is checked. A row added with an explicit Enabled
        /// value, as SetCriteria does, keeps that value because only null is replaced.
        /// </summary>
        private void _datagridview_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (_datagridview.Rows[e.RowIndex].Cells[COLUMN_ENABLED].Value == null)
            {
                _datagridview.Rows[e.RowIndex].Cells[COLUMN_ENABLED].Value = true;
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Offer the user to edit the criteria
        /// </summary>
        /// <param name="criteria">Existing Criteria</param>
        /// <returns></returns>
        public DialogResult Show(DataParsingCriteria[] criteria)
        {
            // The grid is filled before the dialog opens; the result is kept so _form_Shown can
            // report a failure.
            _set_criteria_success = SetCriteria(_datagridview, criteria);
            return Show();
        }

        /// <summary>
        /// Offer the user to edit the criteria
        /// </summary>
        /// <returns></returns>
        public DialogResult Show()
        {
            _form.StartPosition = _StartPosition;
            // Blocks until a button sets the form's DialogResult or the user closes the window,
            // which gives Cancel.
            _form.ShowDialog();
            _form.Dispose();
            // OK is returned only after Apply has stored the criteria; the caller should read
            // Criteria only in that case.
            return _form.DialogResult; // returns dialog result
        }
        #endregion

        #region Local Functions
        /// <summary>
        /// Must run after the form's size is set, because the positions come from its client
        /// rectangle. The bottom-right anchors keep both buttons in the corner when the form is
        /// resized.
        /// </summary>
        private void AddButtons()
        {
            _button_apply.Name = "_button_apply";
            _button_apply.Size = new Size(73, 28);
            _button_apply.TabIndex = 6;
            _button_apply.Text = "Apply";
            _button_apply.UseVisualStyleBackColor = true;

            _button_cancel.Name = "_button_cancel";
            _button_cancel.Size = new Size(73, 28);
            _button_cancel.TabIndex = 6;
            _button_cancel.Text = "Cancel";
            _button_cancel.UseVisualStyleBackColor = true;
            
            // With a client width W, Cancel starts at W − 73 and Apply at W − 73 − 73 − 2 = W −
            // 148, both on the bottom edge.
            _button_cancel.Location = new Point(_form.ClientRectangle.Right - _button_cancel.Width, _form.ClientRectangle.Bottom - _button_cancel.Height);

            // Set location second button on _form (calculate left position)
            _button_apply.Location = new Point(_button_cancel.Left - _button_apply.Width - _button_margin, _button_cancel.Top);

            _form.Controls.Add(_button_apply);
            _form.Controls.Add(_button_cancel);

            _button_apply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            _button_apply.Visible = true;
            _button_cancel.Visible = true;

            _button_cancel.Click += new EventHandler(_button_cancel_Click);
            _button_apply.Click += new EventHandler(_button_apply_Click);
        }

        /// <summary>
        /// Setting DialogResult on the modal form closes it. If the user answers No, DialogResult
        /// stays None and the dialog stays open.
        /// </summary>
        private void _button_apply_Click(object sender, EventArgs e)
        {
            DialogResult button_click = DialogResult.No;

            // GetCriteria returns one entry per row up to the last row with an action.
            _Criteria = GetCriteria(_datagridview);

            if (_Criteria == null)
            {
                button_click = MessageBox.Show("No parameters have been defined.\n\rExit ?", _Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (button_click == DialogResult.Yes)
                {
                    _form.DialogResult = DialogResult.Cancel;
                }
            }
            else
            {
                _Criteria = GetCriteria(_datagridview);

                _form.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Leaves _Criteria unchanged, so an earlier Apply result survives a Cancel.
        /// </summary>
        private void _button_cancel_Click(object sender, EventArgs e)
        {
            _form.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Style 1 is for the column headers, style 2 for the cells and style 3 for the row
        /// headers. The Action column is a combo box whose items are the parse action texts.
        /// </summary>
        private void CustomizeDataGridView()
        {
            // Set datagridview Properties.
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCheckBoxColumn Enable = new DataGridViewCheckBoxColumn();
            DataGridViewComboBoxColumn Action = new DataGridViewComboBoxColumn();
            DataGridViewTextBoxColumn Value1 = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn Value2 = new DataGridViewTextBoxColumn();

            this._datagridview.AllowDrop = true;
            this._datagridview.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this._datagridview.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this._datagridview.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            // The column order Enable, Action, Value1, Value2 is what SetCriteria's positional
            // Rows.Add relies on.
            this._datagridview.Columns.AddRange(new DataGridViewColumn[] { Enable, Action, Value1, Value2 });
            this._datagridview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this._datagridview.DefaultCellStyle = dataGridViewCellStyle2;
            this._datagridview.Location = new Point(0, 0);
            // The grid first fills the whole client area; the constructor then shrinks it to make
            // room for the buttons.
            this._datagridview.Size = _form.ClientSize;
            this._datagridview.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this._datagridview.Name = "_datagridview";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this._datagridview.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this._datagridview.TabIndex = 1;
            Enable.HeaderText = COLUMN_ENABLED;
            Enable.Name = COLUMN_ENABLED;
            Enable.Width = 46;
            Action.HeaderText = COLUMN_ACTION;
            Action.Name = COLUMN_ACTION;
            Action.Width = 150;
            Value1.HeaderText = COLUMN_VALUE1;
            Value1.Name = COLUMN_VALUE1;
            Value1.Resizable = DataGridViewTriState.True;
            Value1.SortMode = DataGridViewColumnSortMode.NotSortable;
            Value1.Width = 55;
            Value2.HeaderText = COLUMN_VALUE2;
            Value2.Name = COLUMN_VALUE2;
            Value2.Resizable = DataGridViewTriState.True;
            Value2.SortMode = DataGridViewColumnSortMode.NotSortable;
            Value2.Width = 55;

            DataParsing DP = new DataParsing();
            DataGridViewComboBoxColumn action_column = (DataGridViewComboBoxColumn)_datagridview.Columns[COLUMN_ACTION];
            // The items are GetText display strings, and GetCriteria turns the chosen text back
            // into an action with GetParseAction.
            action_column.Items.AddRange(DP.GetParseActionTextList());
            action_column.Items.Remove(DP.GetText(DataParseActions.Undefined)); //Undefined is reserved for unknown action
            // Set first row of the datagrid enabled by default
            _datagridview.Rows[0].Cells[COLUMN_ENABLED].Value = true;
        }

        /// <summary>
        /// Builds one criterion per row up to the last row with an action, so blank rows in between
        /// are included. For rows with actions A, blank, B, three criteria come back, the middle
        /// one Undefined, which Parse's switch skips.
        /// </summary>
        private DataParsingCriteria[] GetCriteria(DataGridView data_grid)
        {   
            // Parse grid to new criteria
            DataParsing DP = new DataParsing();
            int validrows = GetValidRowCount(data_grid);
            DataParsingCriteria[] retCriteria = new DataParsingCriteria[validrows];

            for (int rows = 0; rows < validrows; rows++)
            {
                retCriteria[rows] = new DataParsingCriteria();
                // The cast throws if the cell is null; the RowsAdded and UserAddedRow handlers set
                // the value for new rows.
                retCriteria[rows].Enabled = (System.Boolean)data_grid.Rows[rows].Cells[COLUMN_ENABLED].Value;
                string action = (string)data_grid.Rows[rows].Cells[COLUMN_ACTION].Value;
                // A row with no action chosen becomes Undefined rather than being matched against
                // the texts.
                retCriteria[rows].ParseAction = string.IsNullOrEmpty(action) ? DataParseActions.Undefined : DP.GetParseAction(action);
                retCriteria[rows].Value1 = (string)data_grid.Rows[rows].Cells[COLUMN_VALUE1].Value;
                retCriteria[rows].Value2 = (string)data_grid.Rows[rows].Cells[COLUMN_VALUE2].Value;

                // Null cells become empty strings, so consumers of Criteria never see null values.
                if (retCriteria[rows].Value1 == null)
                {
                    retCriteria[rows].Value1 = string.Empty; 
                }

                if(retCriteria[rows].Value2 == null)
                {
                    retCriteria[rows].Value2 = string.Empty;
                }
            }

            return retCriteria;
        }

        /// <summary>
        /// Returns true only when a non-null, non-empty array was loaded without an exception.
        /// Otherwise the grid is either left as the constructor made it or, after an exception,
        /// partly filled.
        /// </summary>
        private bool SetCriteria(DataGridView data_grid, DataParsingCriteria[] criteria)
        {
            int numberofcritera = (criteria == null) ? 0 : criteria.Length;

            DataParsing DP = new DataParsing();

            bool rval = false;

            if (criteria != null)
            if (criteria.Length > 0)
            {
                try
                {
                    // Removes the existing rows first so the loaded criteria replace them rather
                    // than add to them.
                    data_grid.Rows.Clear();
                    for (int i = 0; i < numberofcritera; ++i)
                    {
                        // Columns are given in the grid's order: Enable, Action, Value1, Value2. The
                        // action list has no Undefined, so such a row gets a blank action.
                        data_grid.Rows.Add(criteria[i].Enabled, criteria[i].ParseAction == DataParseActions.Undefined ? null : DP.GetText(criteria[i].ParseAction), criteria[i].Value1, criteria[i].Value2);
                    }
                    
                    rval = true;
                }
                catch (Exception e)
                {
                    rval = false;
                }
            }

            return rval;
        }

        /// <summary>
        /// Returns the index plus one of the last row whose action is set, not the number of such
        /// rows. For action cells "A", "", "B", "" the result is 3.
        /// </summary>
        public int GetValidRowCount(DataGridView data_grid)
        {
            int rows = 0;
            for (int i = 0; i < data_grid.Rows.Count; i++)
            {
                if (!String.IsNullOrEmpty((string)data_grid.Rows[i].Cells[COLUMN_ACTION].Value))
                {
                    rows = i + 1;
                }
            }

            return rows; 
        }
        #endregion
    }
}
