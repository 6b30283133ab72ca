using System.Windows.Forms;

namespace Ranorex
{
    /// <summary>
    /// Contains information for mouse events.
    /// </summary>
    public class MouseEventArgs : System.Windows.Forms.MouseEventArgs
    {
        internal MouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, bool simulated, System.DateTime time)
            : base(button, clicks, x, y, delta)
        {
            Simulated = simulated;
            Time = time;
        }

        /// <summary>
        /// Indicates if the event has been simulated.
        /// </summary>
        public bool Simulated { get; private set; }

        /// <summary>
        /// The time stamp of the event.
        /// </summary>
        public System.DateTime Time { get; private set; }

        /// <summary>
        /// Set by a handler to keep the event from reaching the other applications.
        /// </summary>
        public bool SuppressMouseAction { get; set; }
    }
}
