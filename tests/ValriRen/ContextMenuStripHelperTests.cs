/*
 * Tests the context-menu helper. Opening the menu asks the BeforeShown handler for its items, and
 * a click reports the owning control and the item text.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ValriRen.Utilities.UI;
using Xunit;

namespace Tests.ValriRen
{
    public class ContextMenuStripHelperTests
    {
        [Fact]
        public void MenuIsBuiltOnOpeningAndClicksAreReportedByText()
        {
            using (Panel panel = new Panel())
            {
                ContextMenuStripHelper helper = new ContextMenuStripHelper(panel);
                // The handler gets the item list by ref and replaces it. Each string becomes one
                // menu item, in order.
                helper.BeforeShown += (object sender, ref ArrayList items) => items = new ArrayList { "Copy", "Paste" };
                object clicked_sender = null;
                string clicked = null;
                helper.ItemClicked += (sender, text) => { clicked_sender = sender; clicked = text; };

                ContextMenuStrip menu = panel.ContextMenuStrip;
                Reflect.Raise(menu, "OnOpening", new CancelEventArgs());
                Assert.Equal(2, menu.Items.Count);
                Assert.Equal("Paste", menu.Items[1].Text);

                Reflect.Raise(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items[1]));
                // The click is reported with the panel as sender, not the menu strip.
                Assert.Same(panel, clicked_sender);
                Assert.Equal("Paste", clicked);
            }
        }
    }
}
