using System.Collections;

namespace ValriRen.Utilities.UI
{
    /// <summary>
    /// Raised by ContextMenuStripHelper as its menu opens; the handler may change the items.
    /// </summary>
    public delegate void BeforeShownDelegate(object sender, ref ArrayList items);

    /// <summary>
    /// Raised by ContextMenuStripHelper with the text of the clicked item.
    /// </summary>
    public delegate void ItemClickedDelegate(object sender, string text);
}
