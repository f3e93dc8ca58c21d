/*
 * Shows a data grid drawn double-buffered that, while the left button drags with the horizontal
 * resize cursor showing, draws a thin black vertical line below the column headers at the mouse
 * position. The cursor handler records whether that cursor is up, mouse moves set the flag and
 * position, and painting draws the line over the grid.
 */
using System.Drawing;
using System.Windows.Forms;
using System;

namespace QuadSequencer
{
  public class DblBuffDataGridView : DataGridView
  {
    bool isCursorTypeofSizeWE;
    bool needDrawSplitter;
    Point currentMousePos;

    public DblBuffDataGridView()
    {
      DoubleBuffered = true;
      CursorChanged += new EventHandler(DblBuffDataGridView_CursorChanged);
    }

    private void DblBuffDataGridView_CursorChanged(object sender, EventArgs e)
    {
      isCursorTypeofSizeWE = (Cursor == Cursors.SizeWE);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (needDrawSplitter)
      {
        var rec = new Rectangle(currentMousePos.X, ColumnHeadersHeight, 2, Height - ColumnHeadersHeight);

        e.Graphics.DrawRectangle(Pens.Black, rec);
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      
      if (e.Button == MouseButtons.Left && isCursorTypeofSizeWE)
      {
        needDrawSplitter = true;
        currentMousePos = new Point(e.X, e.Y);
      }
      else
        needDrawSplitter = false;

      // Repaints on every move, so the line also disappears on the first move after the drag ends.
      Invalidate();
    }
  }
}
