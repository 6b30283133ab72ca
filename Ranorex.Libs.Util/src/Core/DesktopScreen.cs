/*
 * Reads screen geometry from Windows Forms: the bounds of the whole virtual desktop, and the
 * working area for a rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Core
{
    internal sealed class DesktopScreen : IScreen
    {
        public static readonly IScreen Default = new DesktopScreen();

        private DesktopScreen()
        {
        }

        public Rectangle VirtualScreen
        {
            get { return SystemInformation.VirtualScreen; }
        }

        public Rectangle WorkingAreaFromRectangle(Rectangle rect)
        {
            // Uses the display that holds the largest part of rect; its working area leaves out
            // taskbars and docked toolbars.
            return Screen.FromRectangle(rect).WorkingArea;
        }
    }
}
