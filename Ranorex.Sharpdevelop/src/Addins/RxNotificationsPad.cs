using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Controls.NotificationControls;

namespace Ranorex.Addins
{
    /// <summary>
    /// Pad listing the notifications of the notification service (opened from the status bar's notification button).
    /// </summary>
    sealed class RxNotificationsPad : AbstractPadContent
    {
        RxNotificationsPadView view;

        public override object Control => view ?? (view = new RxNotificationsPadView());
    }
}
