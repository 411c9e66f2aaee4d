/*
 * Tests BlockBar inside a shown form: each test draws a 24-block bar named "hours" with index 3
 * into a 700-pixel panel. The tests then check visibility from a flag array, selection by click or
 * by code, the automatic choice of a new block when the selected one is hidden, resizing with the
 * container, and tooltips. Click events carry the previous and new block and the bar's name and
 * index.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ValriRen.Utilities.UI;
using Xunit;

namespace Tests.ValriRen
{
    public class BlockBarTests
    {
        /// <summary>
        /// Turns block numbers into 24 visibility flags; Visible(2, 5) is true only at 2 and 5.
        /// </summary>
        static bool[] Visible(params int[] blocks)
        {
            return Enumerable.Range(0, 24).Select(blocks.Contains).ToArray();
        }

        static void WithBar(System.Action<BlockBar, Panel> test)
        {
            using (Form form = new Form { ClientSize = new Size(800, 100) })
            {
                Panel container = new Panel { Width = 700 };
                form.Controls.Add(container);
                form.Show();
                BlockBar bar = new BlockBar { Name = "hours", Index = 3 };
                bar.Draw(container);
                test(bar, container);
            }
        }

        [Fact]
        public void ClickingAVisibleBlockSelectsItAndReportsTheChange()
        {
            WithBar((bar, container) =>
            {
                List<BlockBar.BlockBarEventArgs> clicks = new List<BlockBar.BlockBarEventArgs>();
                bar.Click += (s, e) => clicks.Add(e);
                bar.UpdateBlocks(Visible(2, 5));

                Assert.False(bar.GetBlock(0).Visible);
                Assert.True(bar.GetBlock(5).Visible);
                // Drawing resizes the container, which fits the blocks to its 700 pixels.
                Assert.Equal((27 + 2) * 24 - 2, bar.BackPanel.Width);
                // The container's height is also fitted, to the back panel plus 5 pixels.
                Assert.Equal(bar.BackPanel.Height + 5, container.Height);
                ((Button)bar.GetBlock(2)).PerformClick();
                ((Button)bar.GetBlock(5)).PerformClick();

                // After two clicks block 5 is selected and red, and block 2 goes back to dark
                // green. The second event reports the move from 2 to 5.
                Assert.Equal(5, bar.GetSelectedBlock());
                Assert.Equal(Color.Red, bar.GetBlock(5).BackColor);
                Assert.Equal(Color.DarkGreen, bar.GetBlock(2).BackColor);
                Assert.Equal(2, clicks[1].PreviousSelectedBlockIndex);
                Assert.Equal(5, clicks[1].SelectedBlockIndex);
                Assert.Equal("hours", clicks[1].BlockBarName);
                Assert.Equal(3, clicks[1].BlockBarIndex);
                Assert.Null(bar.GetBlock(24));
            });
        }

        [Fact]
        public void AHiddenSelectionMovesToTheNearestVisibleBlock()
        {
            WithBar((bar, container) =>
            {
                List<BlockBar.BlockBarEventArgs> clicks = new List<BlockBar.BlockBarEventArgs>();
                bar.Click += (s, e) => clicks.Add(e);
                bar.UpdateBlocks(Visible(2, 5, 9));
                // Passing false selects the block without raising Click, so the one event counted
                // below comes from the automatic choice.
                bar.SelectBlock(5, false);

                // With the default setting, hiding block 5 moves the selection up to 9, not to 2,
                // though 2 is nearer.
                bar.UpdateBlocks(Visible(2, 9));
                Assert.Equal(9, bar.GetSelectedBlock());
                Assert.Single(clicks);
                // The hidden block was cleared before the new one was chosen.
                Assert.Equal(-1, clicks[0].PreviousSelectedBlockIndex);

                // LessThan looks downward instead, so hiding 9 picks 2. With the event turned off
                // the count stays at one.
                bar.AutoSelection = BlockBar.AutoSelectionType.LessThan;
                bar.AutoSelectionRaiseEvent = false;
                bar.UpdateBlocks(Visible(2));
                Assert.Equal(2, bar.GetSelectedBlock());
                Assert.Single(clicks);

                // With no automatic choice, hiding the selected block leaves nothing selected. No
                // visible block lies above 10, and 9 is the nearest below 23.
                bar.AutoSelection = BlockBar.AutoSelectionType.None;
                bar.UpdateBlocks(Visible(9));
                Assert.False(bar.IsABlockSelected());
                Assert.False(bar.SelectNearestBlockGreaterThan(10, true));
                Assert.True(bar.SelectNearestBlockLessThan(23, true));
                Assert.Equal(9, bar.GetSelectedBlock());
                // Block 1 is hidden here, yet SelectBlock with true still selects it and reports 9
                // as the previous block.
                bar.SelectBlock(1, true);
                Assert.Equal(9, clicks.Last().PreviousSelectedBlockIndex);
                Assert.Equal(1, clicks.Last().SelectedBlockIndex);
            });
        }

        [Fact]
        public void DrawingFewerBlocksDropsASelectionBeyondThem()
        {
            WithBar((bar, container) =>
            {
                // Block 20 is selected before the bar is redrawn with 10 blocks, which lie below
                // it. A click on block 3 must then select it.
                bar.SetAllBlocksVisible();
                bar.SelectBlock(20, false);
                bar.Count = 10;
                bar.Draw(container);

                bar.SetAllBlocksVisible();
                ((Button)bar.GetBlock(3)).PerformClick();
                Assert.Equal(3, bar.GetSelectedBlock());
            });
        }

        [Fact]
        public void ResizingTheContainerFitsTheBlocksAndTipsCanBeSet()
        {
            WithBar((bar, container) =>
            {
                // At 400 pixels each block is 14 wide with a 2-pixel gap: 16 * 24 - 2 = 382.
                container.Width = 400;
                Assert.Equal(14, bar.BlockSize.Width);
                Assert.Equal(382, bar.BackPanel.Width);
                container.Width = 50;
                Assert.Equal(5, bar.BlockSize.Width);

                // The second call passes 25 null entries, which leave the set tips in place. Tip 2
                // reads "2", its own index.
                bar.UpdateToolTips(new[] { "midnight", "one" });
                bar.UpdateToolTips(new string[25]);
                string[] tips = Reflect.Field<string[]>(bar, "_tool_tips");
                Assert.Equal(new[] { "midnight", "one", "2" }, tips.Take(3));

                bar.SetAllBlocksVisible();
                // Hiding the bar hides its container. Showing it again brings back the blocks made
                // visible before.
                bar.Hide();
                Assert.False(container.Visible);
                bar.Show();
                Assert.True(bar.GetBlock(23).Visible);
            });
        }
    }
}
