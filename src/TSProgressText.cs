using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuadSequencer
{
  /// <summary>
  /// A status strip label that shows a percentage as a bar filling that share of its width, behind
  /// its text.
  /// </summary>
  public class TSProgressText : ToolStripStatusLabel
  {
    int _Value;

    /// <summary>
    /// The percentage shown, from 0 to 100. Setting it repaints the label.
    /// </summary>
    public int Value
    {
      get { return _Value; }
      set
      {
        _Value = value;
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // The bar is drawn first, so the label's own painting puts the text over it.
      int width = (Width - 2) * _Value / 100;
      if (width > 0)
      {
        e.Graphics.FillRectangle(Brushes.LightGreen, 1, 1, width, Height - 2);
      }
      base.OnPaint(e);
    }
  }
}
