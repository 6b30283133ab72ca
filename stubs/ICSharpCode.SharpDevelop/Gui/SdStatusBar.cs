// Stand-in of the IDE framework's status bar (ICSharpCode.SharpDevelop, not served): prints its messages; the
// notification control is the fork's status-bar button (a plain WPF control here).
using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class SdStatusBar
    {
        object notificationControl;

        public void SetMessage(string message)
        {
            Console.WriteLine("[status] " + message);
        }

        public System.Windows.Controls.ContentControl GetNotificationControl()
        {
            if (notificationControl == null)
            {
                notificationControl = new System.Windows.Controls.ContentControl();
            }
            return (System.Windows.Controls.ContentControl)notificationControl;
        }
    }
}
