using System.Windows.Forms;
using System;
namespace Ranorex
{
/// <summary>
/// Contains information for keyboard events
/// </summary>
	public class KeyEventArgs : System.Windows.Forms.KeyEventArgs
	{
		internal KeyEventArgs(Keys keyData, int scanCode, bool simulated, System.DateTime time, Keyboard.ModifierState modifierState) : base(keyData)
        {
	        ScanCode = scanCode;
	        Simulated = simulated;
	        Time = time;
            ModifierState = modifierState;
	    }

        /// <summary>
        /// Indicates if the event has been simulated.
        /// </summary>
        public bool Simulated { get; private set; }

        /// <summary>
        /// The scan code of the handled key event.
        /// </summary>
        /// <remarks>The scan code is layout specific.</remarks>
        public int ScanCode { get; private set; }

        /// <summary>
        /// The time stamp of the event.
        /// </summary>
        public System.DateTime Time { get; private set; }

        /// <summary>
        /// The current state of modifier keys.
        /// </summary>
        internal Keyboard.ModifierState ModifierState { get; private set; }
	}
}
