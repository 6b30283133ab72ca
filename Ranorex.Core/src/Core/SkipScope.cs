/*
 * Lets the registered thread notice a user skip request: a scope created on that thread listens
 * for a real Shift plus abort-key press and sets a flag, and Dispose stops listening. Call
 * RegisterCurrentThreadForSkip before Create, since the shared static thread id, -1 until then,
 * decides whether a scope listens.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Ranorex.Core
{
    internal class SkipScope : IDisposable
    {
        private volatile bool skipRequested;
        private static int abortableThreadId = -1;

        internal bool SkipRequested => skipRequested;

        protected SkipScope(int currentThreadId)
        {
            // Scopes made on any other thread never subscribe, so their SkipRequested stays false.
            if(currentThreadId == abortableThreadId) RegisterEvents();
        }

        public void Dispose()
        {
            UnregisterEvents();
        }

        internal static SkipScope Create()
        {
            return new SkipScope(Thread.CurrentThread.ManagedThreadId);
        }

        internal static void RegisterCurrentThreadForSkip()
        {
            SetAbortableThreadId(Thread.CurrentThread.ManagedThreadId);
        }

        private static void SetAbortableThreadId(int threadId)
        {
            abortableThreadId = threadId;
        }

        private void Keyboard_KeyDown(object sender, Ranorex.KeyEventArgs e)
        {
            if (e.Simulated) return;

            var abortKey = Keyboard.AbortKey;

            // Only fires when the abort key has no Shift itself: with abort key Pause, Shift+Pause
            // requests a skip.
            if (!SkipRequested &&
                (abortKey & Keys.Shift) == Keys.None &&
                e.KeyData == (abortKey | Keys.Shift))
            {
                // Marks the press handled and suppressed so the key is not passed on.
                e.SuppressKeyPress = true;
                e.Handled = true;

                skipRequested = true;
            }
        }

        private void RegisterEvents()
        {
            // Unsubscribing first keeps the handler from being attached twice.
            UnregisterEvents();

            if (Keyboard.AbortKey != Keys.None)
                Keyboard.KeyDown += new Ranorex.KeyEventHandler(Keyboard_KeyDown);
        }

        private void UnregisterEvents()
        {
            Keyboard.KeyDown -= new Ranorex.KeyEventHandler(Keyboard_KeyDown);
        }
    }
}
