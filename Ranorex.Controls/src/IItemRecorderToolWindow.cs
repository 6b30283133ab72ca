/*
 * Contract for a window that can be shown, closed and disposed, with readable visibility and size,
 * a settable location, and WPF mouse enter and leave events.
 */
using System.Windows.Forms;

namespace Ranorex.Controls
{
  internal interface IItemRecorderToolWindow : IWin32Window, System.IDisposable
  {
    void Show();

    bool Visible { get; }

    void Close();

    System.Drawing.Point Location { get; set; }

    int Width { get; }

    int Height { get; }

    event System.Windows.Input.MouseEventHandler MouseEnter;
    event System.Windows.Input.MouseEventHandler MouseLeave;
  }
}
