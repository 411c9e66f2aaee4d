/*
 * Panel created with the transparent extended window style that paints no background, so whatever
 * lies behind it shows through.
 */
using System.Windows.Forms;

namespace GarvoDor
{
  public class TransparentPanel : Panel
  {
    public TransparentPanel()
      : base()
    {
    }
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT
        return cp;
      }
    }

    /// <summary>
    /// Skipping the base call keeps the panel from filling its background.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // Do nothing
    }
  }
}
