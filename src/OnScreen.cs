/*
 * Returns true only when the rectangle lies wholly inside one screen's working area; a rectangle
 * spanning two screens returns false.
 */
using System.Windows.Forms;
using System.Drawing;

namespace QuadSequencer
{
  static class OnScreen
  {
    static public bool IsOnScreen(Rectangle formRectangle)
    {
      foreach (Screen screen in Screen.AllScreens)
      {
        if(screen.WorkingArea.Contains(formRectangle))
          return true;
      }
      return false;
    }
  }
}
