/*
 * Gives a control a right-click menu whose string entries are rebuilt on every opening from the
 * Items list, which a BeforeShown handler may edit or replace, and reports picks through
 * ItemClicked with the control as sender and the picked item's text. The same ContextMenuStrip
 * also serves as the drop-down of a hidden tool strip button and of a hidden menu item, both added
 * to the control.
 */
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

namespace ValriRen.Utilities.UI
{
    public class ContextMenuStripHelper
    {
        private ArrayList _Items;

        public ArrayList Items
        {
            get { return _Items; }
            set { _Items = value; }
        }

        public event BeforeShownDelegate BeforeShown;
        public event ItemClickedDelegate ItemClicked;

        /// <summary>
        /// The control given to the constructor, passed as sender to both events.
        /// </summary>
        private object _sender;
        private ContextMenuStrip _rightclick_contextmenustrip;

        public ContextMenuStripHelper(Control control)
        {
            _Items = new ArrayList();

            _rightclick_contextmenustrip = new ContextMenuStrip();
            _rightclick_contextmenustrip.Opening += new CancelEventHandler(_rightclick_contextmenustrip_Opening);

            ToolStrip ts = new ToolStrip();
            ToolStripDropDownButton tsb = new ToolStripDropDownButton("Context", null, null, "Context");

            ts.Items.Add(tsb);

            ts.Dock = DockStyle.None;
            // A Top of -1000 places these strips above the control's visible client area.
            ts.Top = -1000;
            ts.Left = 0;

            tsb.DropDown = _rightclick_contextmenustrip;

            MenuStrip ms = new MenuStrip();

            ToolStripMenuItem tsmi = new ToolStripMenuItem("Context", null, null, "Context");
            ms.Items.Add(tsmi);

            ms.Dock = DockStyle.None;
            ms.Top = -1000;
            ms.Left = 0;

            tsmi.DropDown = _rightclick_contextmenustrip;

            control.ContextMenuStrip = _rightclick_contextmenustrip;

            control.Controls.Add(ts);
            control.Controls.Add(ms);


            _rightclick_contextmenustrip.ItemClicked += new ToolStripItemClickedEventHandler(_rightclick_contextmenustrip_ItemClicked);

            this._sender = control;
        }

        void _rightclick_contextmenustrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            _rightclick_contextmenustrip.Visible = false;

            if (this.ItemClicked != null)
            {
                // Handlers receive only the item text, so two entries with the same text cannot be
                // told apart.
                this.ItemClicked(this._sender, e.ClickedItem.Text);
            }
        }

        void _rightclick_contextmenustrip_Opening(object sender, CancelEventArgs e)
        {
            _rightclick_contextmenustrip.Items.Clear();

            if (this.BeforeShown != null)
            {
                // Passed by ref, so a handler may swap in a new list or null; null leaves the menu
                // with no entries.
                this.BeforeShown(this._sender, ref _Items);
            }

            #region Add the _Items ArrayList to the _rightclick_contextmenustrip

            if (_Items != null)
            {
                if (_Items.Count > 0)
                {
                    for (int i = 0; i < _Items.Count; i++)
                    {
                        // Each entry must be a string, or this cast throws.
                        _rightclick_contextmenustrip.Items.Add((string)_Items[i]);
                    }
                }
            }

            #endregion

            e.Cancel = false;
        }
    }
}
