/*
 * Holds one merged key event for a state to process: the event, how many presses it stands for and
 * whether the key is still held. It also carries the output builder and helper shared by the whole
 * translation.
 */
using System.Text;
using System.Windows.Forms;

namespace Ranorex.Core.Utils.KeystrokeOptimization
{
    internal class StateContext
    {
        public StateContext(KeyEventArgs key, Keyboard.KeyEventToStringHelper keyEventHelper, StringBuilder outputString, int downCount, bool isDown)
        {
            Output = outputString;
            CurrentKey = key;
            KeyEventHelper = keyEventHelper;
            DownCount = downCount;
            IsDown = isDown;
        }

        public StringBuilder Output { get; }

        public KeyEventArgs CurrentKey { get; }

        public Keyboard.KeyEventToStringHelper KeyEventHelper { get; }

        public int DownCount { get; }

        public bool IsDown { get; }

        public bool IsChar()
        {
            return CurrentKey.KeyCode >= Keys.A && CurrentKey.KeyCode <= Keys.Z;
        }

        /// <summary>
        /// Covers digits and letters from D0 to Z, the OEM range Oem1 to Oem102, and Packet; every
        /// IsChar key is also simple.
        /// </summary>
        public bool IsSimpleKey()
        {
            return (CurrentKey.KeyCode >= Keys.D0 && CurrentKey.KeyCode <= Keys.Z) ||
                   (CurrentKey.KeyCode >= Keys.Oem1 && CurrentKey.KeyCode <= Keys.Oem102) ||
                   (CurrentKey.KeyCode == Keys.Packet);
        }
    }
}
