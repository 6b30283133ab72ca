/*
 * Call rejects a zero or destroyed handle, then runs the delegate inline when the caller already
 * is the window's thread. Otherwise it parks the delegate in pending for WndProc and rethrows any
 * failure as HwndInvokerException. Call and WndProc share the pending, result and error state, and
 * pending holds a single delegate, so an instance carries one outstanding call.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ranorex.Core.Injection.Tools {
    /// <summary>
    /// Runs a call on the thread that owns a window of this process: the window is subclassed for the
    /// duration of the call and a registered message is sent to it, which its thread handles by running
    /// the call.
    /// </summary>
    public sealed class CustomHwndInvokerControl : NativeWindow {
        /// <summary>
        /// Registered once per type load; the same string yields the same message id system-wide,
        /// outside the range of standard window messages.
        /// </summary>
        static readonly int InvokeMessage = RegisterWindowMessage("Ranorex.Core.Injection.Tools.CustomHwndInvokerControl.Invoke");

        readonly IntPtr hwnd;
        Action pending;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int RegisterWindowMessage(string message);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

        [DllImport("user32.dll")]
        static extern bool IsWindow(IntPtr hWnd);

        [DllImport("kernel32.dll")]
        static extern int GetCurrentThreadId();

        public CustomHwndInvokerControl(IntPtr hwnd) {
            this.hwnd = hwnd;
        }

        public T Call<T>(Func<T> func) {
            if (hwnd == IntPtr.Zero || !IsWindow(hwnd)) {
                throw new HwndInvokerException("Invalid window handle 0x" + hwnd.ToString("X") + ".");
            }

            int processId;
            // The return value is the owning thread id; processId is not used. On that thread the
            // delegate runs directly and its exceptions propagate unwrapped.
            if (GetWindowThreadProcessId(hwnd, out processId) == GetCurrentThreadId()) {
                return func();
            }

            T result = default(T);
            Exception error = null;
            // The closure writes result and error back into Call's locals on the window's thread,
            // and it catches everything so no exception escapes WndProc.
            pending = () => {
                try {
                    result = func();
                } catch (Exception ex) {
                    error = ex;
                }
            };

            // Subclassing lasts only for the send; ReleaseHandle in finally restores the original
            // window procedure even if SendMessage throws.
            AssignHandle(hwnd);
            try {
                // SendMessage blocks until the owning thread has handled the message, so result
                // and error are final afterwards.
                SendMessage(hwnd, InvokeMessage, IntPtr.Zero, IntPtr.Zero);
            } finally {
                ReleaseHandle();
            }

            // pending still being set means WndProc never took the call.
            if (pending != null) {
                pending = null;
                throw new HwndInvokerException("The window 0x" + hwnd.ToString("X") + " did not run the call.");
            }
            if (error != null) {
                // Only the message is carried over; the original exception type and stack trace
                // are lost.
                throw new HwndInvokerException(error.Message);
            }
            return result;
        }

        protected override void WndProc(ref Message m) {
            // Other messages, and the invoke message when nothing is pending, go to the original
            // window procedure.
            if (m.Msg == InvokeMessage && pending != null) {
                var call = pending;
                // Cleared before running, which tells Call the message was handled.
                pending = null;
                call();
                return;
            }
            base.WndProc(ref m);
        }
    }
}
