// Stand-in for Hardcodet's TaskbarIcon (the package is not served): H.NotifyIcon.Wpf's TaskbarIcon
// does the work; only the balloon hiding keeps its old name here.
namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
        public void HideBalloonTip()
        {
            CloseBalloon();
        }
    }
}
