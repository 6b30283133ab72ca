/*
 * Shows itself after a delay: ShowEx starts a one-shot timer and the control becomes visible only
 * when it fires. HideEx reuses the same timer with a 1 ms interval, so hiding also happens on a
 * tick.
 */
using System.Windows.Forms;


namespace Ranorex.Controls.Utils
{
    internal partial class SpinningWheelControl : UserControl
    {
        public SpinningWheelControl()
        {
            InitializeComponent();

            callTimer.AutoReset = false;
            // SynchronizingObject raises Elapsed on this control's UI thread, so the handler can
            // set Visible directly.
            callTimer.SynchronizingObject = this;
            callTimer.Elapsed += callTimer_Elapsed;

        }

        private volatile bool enabled;
        private readonly System.Timers.Timer callTimer = new System.Timers.Timer();

        public void ShowEx(int delayMs)
        {
            // A pending show is not restarted, so repeated calls keep the first delay.
            if (this.callTimer.Enabled && enabled)
                return;
            callTimer.Interval = delayMs;
            enabled = true;
            this.callTimer.Enabled = true;
        }

        public void HideEx()
        {
            enabled = false;
            callTimer.Interval = 1;
            this.callTimer.Enabled = true;
        }

        void callTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var parent = Parent as RanorexDataGrid;
            // Inside a RanorexDataGrid that has no columns yet, visibility is left as it is.
            if(parent==null || parent.Columns.Count > 0)
            Visible = enabled;
            if(enabled) Invalidate();
        }
    }
}
