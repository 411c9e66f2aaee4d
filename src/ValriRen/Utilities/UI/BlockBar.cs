using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ValriRen.Utilities.UI.Drawing;

namespace ValriRen.Utilities.UI
{
    /// <summary>
    /// Lets you draw a bar of blocks on a form, for selection
    /// </summary>
    public class BlockBar
    {
        public delegate void BlockBarEventDelegate(object sender, BlockBarEventArgs e);

        public enum AutoSelectionType
        {
            /// <summary>
            /// Search in a GreaterThan fashion for blocks that are 'Visible'
            /// </summary>
            GreaterThan,
            /// <summary>
            /// Search in a LessThan fashion for blocks that are 'Visible'
            /// </summary>
            LessThan,
            /// <summary>
            /// Don't select any blocks during an update
            /// </summary>
            None
        }

        #region Fields / Properties

        ToolTip _tool_tip = new ToolTip();

        BlockBarEventDelegate _blockbarclickevents = null;
        BlockBarEventDelegate _blockbarmouseoverevents = null;

        int _selected = -1;
        Control _parent = null;
        Panel _panel = new Panel();
        string[] _tool_tips = new string[] {};

        PossibleWidthsGenerator _pwidths_generator = new PossibleWidthsGenerator();

        public Panel BackPanel
        {
            get { return _panel; }
        }

        /// <summary>
        /// Indicates the size of the block/s
        /// </summary>
        public Size BlockSize { get; set; }
        /// <summary>
        /// Indicates the padding of sides (Between blocks the Left and Right are used)
        /// </summary>
        public Sides Padding { get; set; }
        /// <summary>
        /// Indicates how many blocks
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// Determines the colour the blocks will  draw with
        /// </summary>
        public Color BlockColour { get; set; }
        /// <summary>
        /// Determines the colour the blocks will draw with when selected
        /// </summary>
        public Color SelectedColour { get; set; }
        /// <summary>
        /// Determines the textual colour when the block is drawn
        /// </summary>
        public Color ForeColour { get; set; }

        /// <summary>
        /// Indicates what the blocks will appear as
        /// </summary>
        public Type BlockType { get; set; }

        public string Name
        {
            get { return _panel.Name; }
            set { _panel.Name = value; }
        }

        public int Index
        {
            // Tag is set to -1 in the constructor, so this always holds an int unless Tag is
            // changed elsewhere.
            get { return (int)_panel.Tag; }
            set { _panel.Tag = value; }
        }

        /// <summary>
        /// Determines the maximum width the block can grow to
        /// </summary>
        public int MaximumBlockWidth { get; set; }
        /// <summary>
        /// Determines the minimum width the block can shrink to
        /// </summary>
        public int MinimumBlockWidth { get; set; }

        /// <summary>
        /// Determines the way that a block will be auto-selected if the block is not visible
        /// </summary>
        public AutoSelectionType AutoSelection { get; set; }

        /// <summary>
        /// Determines if we want to raise an event for the block auto-selection
        /// </summary>
        public bool AutoSelectionRaiseEvent { get; set; }

        /// <summary>
        /// Raised when a block is clicked
        /// </summary>
        public event BlockBarEventDelegate Click
        {
            add { _blockbarclickevents += value; }
            remove { _blockbarclickevents -= value; }
        }

        /// <summary>
        /// Raised when the mouse hovers over a block
        /// </summary>
        public event BlockBarEventDelegate MouseOver
        {
            add { _blockbarmouseoverevents += value; }
            remove { _blockbarmouseoverevents -= value; }
        }
        #endregion

        public BlockBar()
        {
            _BlockBar();
        }

        void _BlockBar()
        {
            _tool_tip.InitialDelay = 1;
            _tool_tip.ReshowDelay = 1;

            // -1 is the default bar index reported in Click events.
            _panel.Tag = -1;

            BlockSize = new Size(24, 24);
            Padding = new Sides(2, 2, 2, 2);
            Count = 24;
            BlockColour = Color.DarkGreen;
            SelectedColour = Color.Red;
            // Text is drawn in the block colour by default, which hides it until ForeColour is
            // changed.
            ForeColour = BlockColour;
            BlockType = typeof(Button);

            MaximumBlockWidth = 50;
            MinimumBlockWidth = 5;

            AutoSelection = AutoSelectionType.GreaterThan;
            AutoSelectionRaiseEvent = true;
        }

        /// <summary>
        /// Draws the blockbar to a container that you pass in
        /// </summary>
        /// <param name="container"></param>
        public void Draw(Control container)
        {
            _InitializeBar(container);
        }

        /// <summary>
        /// Shows the blockbar
        /// </summary>
        public void Show()
        {
            // Show and Hide act on the container passed to Draw, so Draw must be called first.
            _parent.Visible = true;
        }

        /// <summary>
        /// Hides the blockbar
        /// </summary>
        public void Hide()
        {
            _parent.Visible = false;
        }

        /// <summary>
        /// Re-draws the blockbar
        /// </summary>
        public void ReDraw()
        {
            _DrawBar(false);
        }

        /// <summary>
        /// Moves the bar to a new container. It removes the panel from any previous parent and
        /// disposes the old blocks before building Count new ones.
        /// </summary>
        void _InitializeBar(Control parent)
        {
            //Ensure we don't already have a container, draw a new container also with all the blocks inside
            if (_parent != null)
            {
                if (_parent.Controls.Contains(_panel))
                {
                    _parent.Controls.Remove(_panel);
                }
                // The old container no longer resizes this bar.
                _parent.Resize -= new EventHandler(_parent_Resize);
            }

            // Before we re-draw, clear all the previous controls out
            for (int x = _panel.Controls.Count - 1; x >= 0; x--)
            {
                Control c = _panel.Controls[x];
                _panel.Controls.Remove(c);
                // Handlers are detached before disposing so the removed blocks hold no references
                // back to this bar.
                c.MouseHover -= new EventHandler(_b_MouseHover);
                c.Click -= new EventHandler(_b_Click);
                c.Dispose(); // Seems to help with performance when generating rows continuously
            }

            // Keep a hook on the reference
            _parent = parent;

            // Re-paint the bar
            _parent.Controls.Add(_panel);
            _panel.Location = new Point(0, 0);
            // The panel starts at the parent's client size. _DrawBar then resizes it to fit the
            // blocks.
            _panel.Size = _parent.ClientSize;

            // Ensure we build-up enough tooltips for this count
            _tool_tips = new string[Count];

            // Add all the blocks first
            for (int count = 0; count < Count; count++)
            {
                // Only Button, Label and PictureBox are built. Types are compared by name, so any
                // other BlockType creates no blocks, and the loops below skip them.
                if (BlockType.Name == typeof(Button).Name)
                {
                    Button b = new Button();
                    _panel.Controls.Add(b);
                    b.Name = count.ToString();
                }

                if (BlockType.Name == typeof(Label).Name)
                {
                    Label b = new Label();
                    _panel.Controls.Add(b);
                    b.Name = count.ToString();
                }

                if (BlockType.Name == typeof(PictureBox).Name)
                {
                    PictureBox p = new PictureBox();
                    _panel.Controls.Add(p);
                    p.Name = count.ToString();
                }
            }

            // Give them all the same colors
            for (int count = 0; count < Count; count++)
            {
                Control b = GetBlock(count);
                if (b == null) continue;
                b.Name = count.ToString();
                // The Tag holds the int index that click, hover and tooltip lookups cast back
                // from.
                b.Tag = count; // Our index in a different read-able fashion
                // Blocks start hidden until UpdateBlocks or SetAllBlocksVisible shows them.
                b.Visible = false;
                b.MouseHover += new EventHandler(_b_MouseHover);
                b.Click += new EventHandler(_b_Click);

                // Also use a tooltip to show what block
                _tool_tips[count] = count.ToString();
            }

            // The width table must be rebuilt here, because Count, the width limits and the
            // padding may have changed since the last Draw.
            _pwidths_generator.BlockCount = Count;
            _pwidths_generator.MinimumBlockWidth = MinimumBlockWidth;
            _pwidths_generator.MaximumBlockWidth = MaximumBlockWidth;
            _pwidths_generator.PaddingBetweenBlocks = Padding.Left;
            _pwidths_generator.Generate();

            _panel.Visible = true;

            _DrawBar(false);

            // We _DrawBar and it will fiddle with the sizes of the blocks
            _parent.Resize += new EventHandler(_parent_Resize);

            // The parent is made 5 pixels taller than the block row. Its width is left unchanged.
            _parent.Size = new Size(_parent.Size.Width, _panel.Size.Height + 5);
        }

        void _parent_Resize(object sender, EventArgs e)
        {
            int block_width, container_width;
            // On each resize, the block width whose total row width best fits the new client width
            // is chosen. When FindClosest fails, the current size is kept.
            if (_pwidths_generator.FindClosest(_parent.ClientSize.Width, out block_width, out container_width))
            {
                BlockSize = new Size(block_width, BlockSize.Height);
                _DrawBar(false);
            }
        }

        /// <summary>
        /// Returns the index of the selected block, -1 means nothing is selected
        /// </summary>
        /// <returns></returns>
        public int GetSelectedBlock()
        {
            return _selected;
        }

        /// <summary>
        /// Sizes the panel to hold exactly Count blocks with one gap between each pair and none
        /// after the last. With 24 blocks 24 wide and a gap of 2, that is (26 * 24) - 2 = 622.
        /// </summary>
        void _DrawBar(bool raise_click_event)
        {
            // Try to fit the blocks snug to our container!
            _panel.ClientSize = new Size(((BlockSize.Width + Padding.Left) * Count) - Padding.Left, BlockSize.Height);

            // Set us up some blocks on our panel and do some drawing..
            for (int count = 0; count < Count; count++)
            {
                // Blocks are found by name, and the name is their index as text. An index that
                // _InitializeBar made no block for, as after Count grows without a Draw, is skipped.
                Control b = _panel.Controls[count.ToString()];
                if (b == null) continue;
                _SetColours(b, false);

                // Blocks are readjusted, use the first block as the template
                b.Top = Padding.Top;
                // The Left padding is the gap between blocks. Block 3 starts at (24 + 2) * 3 = 78.
                b.Width = BlockSize.Width;
                // The block is shortened by the bottom padding, so BlockSize.Height is the height
                // of the panel rather than of each block.
                b.Height = BlockSize.Height - Padding.Bottom;
                b.Left = (BlockSize.Width + Padding.Left) * count;
            }

            // Ensure we correctly show the selection
            if(IsABlockSelected())
                SelectBlock(_selected, false);
        }

        void _SetColours(Control b, bool selected)
        {
            b.ForeColor = ForeColour;
            if (selected == false)
                b.BackColor = BlockColour;
            else
                b.BackColor = SelectedColour;
        }

        void _b_Click(object sender, EventArgs e)
        {
            _DoBlockClicked(sender);
        }

        /// <summary>
        /// The previous selection is noted, then cleared, because ClearSelected recolours whichever
        /// block _selected points to. It has to run before _selected is overwritten.
        /// </summary>
        void _DoBlockClicked(object sender)
        {
            BlockBarEventArgs er = new BlockBarEventArgs();
            er.PreviousSelectedBlockIndex = _selected;

            ClearSelected();

            // The sender must be one of this bar's blocks, since its Tag holds the int index set
            // in _InitializeBar.
            Control c = (Control)sender;
            _selected = (int)c.Tag;

            er.SelectedBlockIndex = _selected;

            _SetColours(c, true);

            _DoBlockClickedEvent(sender, er);
        }

        void _DoBlockClickedEvent(object sender, BlockBarEventArgs e)
        {
            if (_blockbarclickevents != null)
            {
                // The bar name and index are only filled in when there is a subscriber. Index
                // comes from the panel Tag, which starts at -1.
                e.BlockBarName = _panel.Name;
                e.BlockBarIndex = (int)_panel.Tag;
                _blockbarclickevents(sender, e);
            }
        }

        void _b_MouseHover(object sender, EventArgs e)
        {
            _DisplayToolTip(sender);
        }

        void _DisplayToolTip(object sender)
        {
            // Our content on our tooltips
            Control c = (Control)sender;
            // The Tag index selects the tooltip text, so _tool_tips must hold at least Count
            // entries. _InitializeBar sizes it that way.
            int tag = (int)c.Tag;
            _tool_tip.SetToolTip(c, _tool_tips[tag]);

            BlockBarEventArgs e = new BlockBarEventArgs();
            // Hovering never changes the selection, so no previous index is reported.
            e.PreviousSelectedBlockIndex = -1;
            e.SelectedBlockIndex = _selected;
            _DoMouseOver(sender, e);
        }

        void _DoMouseOver(object sender, BlockBarEventArgs e)
        {
            if (_blockbarmouseoverevents != null)
            {
                _blockbarmouseoverevents(sender, e);
            }
        }

        public void SetAllBlocksVisible()
        {
            bool[] visible_blocks = new bool[Count];
            for (int index = 0; index < visible_blocks.Length; index++)
            {
                visible_blocks[index] = true;
            }

            UpdateBlocks(visible_blocks);
        }

        /// <summary>
        /// Entries beyond the created blocks are ignored. Blocks past the end of a shorter array
        /// keep their current visibility.
        /// </summary>
        public void UpdateBlocks(bool[] visible_blocks)
        {
            for (int count = 0; count < visible_blocks.Length; count++)
            {
                if (_panel.Controls.ContainsKey(count.ToString()))
                {
                    Control b = _panel.Controls[count.ToString()];
                    b.Visible = visible_blocks[count];
                }
            }

            // If a block is already selected, try to use the 'visible' array to ensure it is still
            // visible, if not, we try to auto-select it
            if (IsABlockSelected())
            {
                // A visible selected block stays selected. A hidden one is cleared and replaced by
                // a search from its old index. With AutoSelection set to None, the bar is left
                // with nothing selected.
                Control b = GetBlock(_selected);
                // A selection left from before a Draw with a smaller Count has no block.
                if (b == null || b.Visible == false)
                {
                    int old_index = _selected;
                    ClearSelected();

                    switch (AutoSelection)
                    {
                        case AutoSelectionType.GreaterThan:
                            SelectNearestBlockGreaterThan(old_index, AutoSelectionRaiseEvent);
                            break;
                        case AutoSelectionType.LessThan:
                            SelectNearestBlockLessThan(old_index, AutoSelectionRaiseEvent);
                            break;
                    }                    
                }
            }
        }

        /// <summary>
        /// The text is only copied when it fits. A longer array is ignored entirely. A shorter one
        /// replaces only the first entries and leaves the rest as they were.
        /// </summary>
        public void UpdateToolTips(string[] text)
        {
            if (_tool_tips.Length >= text.Length)
            {
                text.CopyTo(_tool_tips, 0);
            }
        }

        /// <summary>
        /// Returns null when no block has that index, for example before Draw or when index is
        /// outside 0 to Count - 1.
        /// </summary>
        public Control GetBlock(int index)
        {
            Control c = null;

            if (_panel.Controls.ContainsKey(index.ToString()))
            {
                c = _panel.Controls[index.ToString()];
            }

            return c;
        }

        /// <summary>
        /// Selects a block and marks it as selected, we do raise the Click event
        /// </summary>
        /// <param name="index"></param>
        public void SelectBlock(int index)
        {
            SelectBlock(index, true);
        }

        /// <summary>
        /// Returns whether there is a current block selected or not
        /// </summary>
        /// <returns></returns>
        public bool IsABlockSelected()
        {
            return (_selected != -1);
        }

        /// <summary>
        /// Selects a block and marks it as selected
        /// </summary>
        /// <param name="index"></param>
        /// <param name="raise_event">Whether to raise the 'Click' event for the BlockBar</param>
        public void SelectBlock(int index, bool raise_event)
        {
            // An index with no matching block is ignored, and the current selection stays
            // unchanged.
            if (_panel.Controls.ContainsKey(index.ToString()))
            {
                Control b = _panel.Controls[index.ToString()];
                // _DoBlockClicked notes the previous block before it clears it, then selects b and
                // raises Click.
                if (raise_event)
                {
                    _DoBlockClicked(b);
                    return;
                }

                ClearSelected();
                _selected = index;

                _SetColours(b, true);
            }
        }

        /// <summary>
        /// Searches from a starting position to find a nearbly visible block that is greater than the index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="raise_event"></param>
        /// <returns></returns>
        public bool SelectNearestBlockGreaterThan(int index, bool raise_event)
        {
            // The start index itself is tried first, then higher indices up to Count - 1. Returns
            // false when the start index has no block or nothing from it upward is visible.
            bool ret_val = false;

            if (_panel.Controls.ContainsKey(index.ToString()))
            {
                Control b = _panel.Controls[index.ToString()];
                if (b.Visible)
                {
                    SelectBlock(index, raise_event);
                    ret_val = true;
                }
                else
                {
                    for (int count = index + 1; count < Count; count++)
                    {
                        b = _panel.Controls[count.ToString()];
                        if (b.Visible)
                        {
                            SelectBlock(count, raise_event);
                            ret_val = true;
                            break;
                        }
                    }
                }
            }

            return ret_val;
        }

        /// <summary>
        /// Searches from a starting position to find a nearbly visible block that is less than the index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="raise_event"></param>
        /// <returns></returns>
        public bool SelectNearestBlockLessThan(int index, bool raise_event)
        {
            // Mirrors the search above but scans downward to index 0.
            bool ret_val = false;

            if (_panel.Controls.ContainsKey(index.ToString()))
            {
                Control b = _panel.Controls[index.ToString()];
                if (b.Visible)
                {
                    SelectBlock(index, raise_event);
                    ret_val = true;
                }
                else
                {
                    for (int count = index - 1; count >= 0; count--)
                    {
                        b = _panel.Controls[count.ToString()];
                        if (b.Visible)
                        {
                            SelectBlock(count, raise_event);
                            ret_val = true;
                            break;
                        }
                    }
                }
            }

            return ret_val;
        }

        /// <summary>
        /// Clears the selection of the currently selected item in the blockbar
        /// </summary>
        public void ClearSelected()
        {
            if (IsABlockSelected())
            {
                Control b = _panel.Controls[_selected.ToString()];
                if (b != null)
                    _SetColours(b, false);
                _selected = -1;
            }
        }

        public class BlockBarEventArgs : EventArgs
        {
            public int PreviousSelectedBlockIndex { get; set; }
            public int SelectedBlockIndex { get; set; }
            public string BlockBarName { get; set; }
            public int BlockBarIndex { get; set; }
        }

        /// <summary>
        /// Precomputes, for each allowed block width, the total row width. This lets a resize
        /// become a lookup in an ascending table.
        /// </summary>
        class PossibleWidthsGenerator
        {
            public int PaddingBetweenBlocks { get; set; }
            public int BlockCount { get; set; }
            public int MinimumBlockWidth { get; set; }
            public int MaximumBlockWidth { get; set; }

            /// <summary>
            /// This may cause a memory overhead, but simplifies the searching algorithm
            /// </summary>
            int[] _all_possible_block_widths = new int[] { };
            int[] _all_possible_container_widths = new int[] { };

            public PossibleWidthsGenerator()
            {
                // -1 marks a setting as not yet given. Both Generate and FindClosest refuse to
                // work until all four are set.
                PaddingBetweenBlocks = -1; // Invalidate
                BlockCount = -1; // Invalidate
                MinimumBlockWidth = -1; // Invalidate
                MaximumBlockWidth = -1; // Invalidate
            }

            bool _ValidatePrequsites()
            {
                bool ret_val = true;

                if (PaddingBetweenBlocks == -1
                    || BlockCount == -1
                    || MinimumBlockWidth == -1
                    || MaximumBlockWidth == -1)
                {
                    ret_val = false;
                }

                return ret_val;
            }

            public bool Generate()
            {
                bool ret_val = false;

                if (_ValidatePrequsites())
                {
                    _Generate();
                    ret_val = true;
                }

                return ret_val;
            }

            void _Generate()
            {
                int padding = PaddingBetweenBlocks;
                int count = BlockCount;
                int min_width = MinimumBlockWidth;
                int max_width = MaximumBlockWidth;

                // Unused slots after the last width stay 0.
                _all_possible_container_widths = new int[3000]; // Assume 3K resolution
                _all_possible_block_widths = new int[_all_possible_container_widths.Length];

                // counter is incremented before use, so widths run from MinimumBlockWidth to
                // MaximumBlockWidth inclusive. With min 5, max 50, 24 blocks and padding 2,
                // entries go from (7 * 24) - 2 = 166 to (52 * 24) - 2 = 1246.
                int counter = min_width - 1;
                int index = 0;

                while (true)
                {
                    counter++;
                    if (counter > max_width) break;

                    // Same formula as the panel width in _DrawBar, so the chosen width reproduces
                    // this total exactly.
                    _all_possible_container_widths[index] = ((counter + padding) * count) - padding;
                    _all_possible_block_widths[index] = counter;
                    
                    index++;
                    if (index >= _all_possible_container_widths.Length) break;
                }
            }

            /// <summary>
            /// Picks the widest entry strictly narrower than the requested width. The table is
            /// ascending, so the scan stops at the first entry that is not narrower. If even the
            /// first entry is too wide, the narrowest entry is used instead.
            /// </summary>
            public bool FindClosest(int requested_container_width, out int block_width, out int container_width)
            {
                block_width = -1;
                container_width = -1;

                bool ret_val = _ValidatePrequsites();

                if (ret_val)
                {
                    int last_lowest_result = int.MaxValue;
                    int candidate_container_width = -1;

                    int container_width_index = 0;
                    while (true)
                    {
                        // Find a closest width that matches the requested
                        int temp = requested_container_width - _all_possible_container_widths[container_width_index];
                        // Trailing zero slots give a difference equal to the full request, which
                        // never beats an earlier match. A request wider than every entry therefore
                        // ends on MaximumBlockWidth.
                        if (temp > 0)
                        {
                            if (temp < last_lowest_result)
                            {
                                last_lowest_result = temp;

                                candidate_container_width = _all_possible_container_widths[container_width_index];
                                block_width = _all_possible_block_widths[container_width_index];
                            }
                        }
                        else
                        {
                            // Make sure we send our minimum width for the block, otherwise, we send the closest!
                            if (container_width_index == 0 || container_width_index == _all_possible_container_widths.Length - 1)
                            {
                                candidate_container_width = _all_possible_container_widths[container_width_index];
                                block_width = _all_possible_block_widths[container_width_index];
                            }
                            break;
                        }

                        container_width_index++;
                        if (container_width_index >= _all_possible_container_widths.Length) break;
                    }

                    container_width = candidate_container_width;
                }

                return ret_val;
            }
        }
    }
}
