/*
 * Message filter that redirects one message type, whose LParam carries a screen point, to the
 * window under that point instead of its addressed window. When the window under the point differs
 * from the target, the message is sent there synchronously and the original is consumed. Otherwise
 * it passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace Ranorex.Controls.Utils
{
    /// <summary>
    /// scrolls control under the mouse instead control in focus
    /// </summary>
    public class MouseWheelHoverFilter : IMessageFilter
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        [SuppressUnmanagedCodeSecurity]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// For controls of these types the message goes to the parent's window instead, as long as
        /// they have a parent.
        /// </summary>
        private readonly IList<Type> excludeFromMouseWheelScroll = new List<Type>();

        public MouseWheelHoverFilter()
        {
            excludeFromMouseWheelScroll.Add(typeof(VarComboBox));
        }

        public bool PreFilterMessage(ref Message m)
        {
            const int msg = 0x020A;

            if (m.Msg == msg)
            {
                IntPtr hControlUnderMouse = Core.WinApi.Win32.WindowFromPoint( GetPoint(m.LParam), false);
                if (hControlUnderMouse != IntPtr.Zero)
                {
                    Control control = Control.FromChildHandle(hControlUnderMouse);
                    if (control != null)
                    {
                        if ((control.Parent != null) && excludeFromMouseWheelScroll.Contains(control.GetType()))
                        {
                            hControlUnderMouse = control.Parent.Handle;
                        }

                        // get the control on mouse 
                        if (hControlUnderMouse != m.HWnd)
                        {
                            SendMessage(hControlUnderMouse, m.Msg, m.WParam, m.LParam);
                            // Returning true stops normal dispatch, so only the hovered window
                            // handles the message.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static Point GetPoint(IntPtr lParam)
        {
            // On 64-bit the value is first cut to its low 32 bits, because ToInt32 would throw
            // outside int range. x and y are the signed low and high 16-bit halves, so negative
            // coordinates are preserved.
            int l= (IntPtr.Size == 8) ? (int)(uint)(lParam).ToInt64() : lParam.ToInt32();

            var x = (short)l;
            var y = (short)(l >>  16);

            return new Point(x, y);
        }
    }
}
