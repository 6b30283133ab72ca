/*
 * While an instance is subscribed, it watches the Keyboard class's KeyDown and KeyUp events for
 * one key. Pressing that key suppresses the key press, and releasing it sets a flag that
 * IsScopeAborted reads. Dispose, or the finalizer if Dispose is never called, removes both
 * handlers.
 */
using System;
using System.Windows.Forms;

namespace Ranorex.Controls.Utils
{
    ///<summary>
    /// aborts scope, when the specified <see cref="Keys"/> are pressed 
    /// use like <code>using(new KeyboardAbortScope(Keys.Escape)){...}</code>
    ///</summary>
    [Serializable]
    internal class KeyboardAbortScope : IDisposable
    {
        public KeyboardAbortScope(Keys key)
        {
            this.key = key;
            aborted = false;
            Ranorex.Keyboard.KeyUp += Keyboard_KeyUp;
            Ranorex.Keyboard.KeyDown += Keyboard_KeyDown;
        }

        ~KeyboardAbortScope()
        {
            Dispose();
        }

        public static bool IsScopeAborted { get { return aborted; } }

        public void Dispose()
        {
            Ranorex.Keyboard.KeyUp -= Keyboard_KeyUp;
            Ranorex.Keyboard.KeyDown -= Keyboard_KeyDown;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Static, so every instance shares it; only constructing a new scope resets it to false.
        /// </summary>
        private static bool aborted;

        private void Keyboard_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes modifier bits, so the pressed modifiers must match the given key
            // value exactly.
            if (key == e.KeyData)
            {
                e.SuppressKeyPress = true;
            }
        }

        private void Keyboard_KeyUp(object sender, KeyEventArgs e)
        {
            if (key == e.KeyData)
            {
                aborted = true;
                e.SuppressKeyPress = true;
            }
        }

        private Keys key;
    }
}
