using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex
{
    /// <summary>
    /// Simulates mouse input: moving the pointer and pressing buttons.
    /// </summary>
    public static class Mouse
    {
        /// <summary>Key of the configuration parameter selecting the <see cref="MouseInterpolationMode"/>.</summary>
        public static readonly CaseInsensitiveString InterpolationModeKey = "mouse.interpolation.mode";

        /// <summary>Key of the configuration parameter that blocks user input while an action runs.</summary>
        public static readonly CaseInsensitiveString DisableOnActionKey = "mouse.disableonaction";

        private const int StepIntervalMs = 10;

        /// <summary>How the pointer travels from start to end point.</summary>
        public enum MouseInterpolationMode
        {
            /// <summary>Jumps to the end point.</summary>
            None,
            /// <summary>Moves on a straight line at constant speed.</summary>
            Linear,
            /// <summary>Moves on a straight line, slowing down near the end point.</summary>
            Optimized
        }

        private static MouseEventHandler mouseMove;
        private static MouseEventHandler mouseDown;
        private static MouseEventHandler mouseUp;
        private static MouseEventHandler mouseWheel;

        /// <summary>Raised when the pointer moves (global input hook, installed with the first handler).</summary>
        public static event MouseEventHandler Move
        {
            add { Core.WinApi.Hooks.EnsureHooked(); mouseMove += value; }
            remove { mouseMove -= value; }
        }

        /// <summary>Raised when a mouse button is pressed (global input hook, installed with the first handler).</summary>
        public static event MouseEventHandler Down
        {
            add { Core.WinApi.Hooks.EnsureHooked(); mouseDown += value; }
            remove { mouseDown -= value; }
        }

        /// <summary>Raised when a mouse button is released (global input hook, installed with the first handler).</summary>
        public static event MouseEventHandler Up
        {
            add { Core.WinApi.Hooks.EnsureHooked(); mouseUp += value; }
            remove { mouseUp -= value; }
        }

        /// <summary>Raised when the mouse wheel turns (global input hook, installed with the first handler).</summary>
        public static event MouseEventHandler Wheel
        {
            add { Core.WinApi.Hooks.EnsureHooked(); mouseWheel += value; }
            remove { mouseWheel -= value; }
        }

        internal static void OnMouseMove(MouseEventArgs e) { mouseMove?.Invoke(null, e); }
        internal static void OnMouseDown(MouseEventArgs e) { mouseDown?.Invoke(null, e); }
        internal static void OnMouseUp(MouseEventArgs e) { mouseUp?.Invoke(null, e); }
        internal static void OnMouseWheel(MouseEventArgs e) { mouseWheel?.Invoke(null, e); }

        /// <summary>Gets or sets the time a pointer movement takes.</summary>
        public static Duration DefaultMoveTime { get; set; } = Duration.FromMilliseconds(300);

        /// <summary>Gets or sets the pointer position in screen coordinates.</summary>
        public static Point Position
        {
            get { return System.Windows.Forms.Cursor.Position; }
            set { NativeInput.SetCursorPos(value.X, value.Y); }
        }

        /// <summary>Gets the current shape of the pointer.</summary>
        public static Cursor Cursor
        {
            get
            {
                var info = new NativeInput.CURSORINFO { cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeInput.CURSORINFO)) };
                return NativeInput.GetCursorInfo(ref info) && info.hCursor != IntPtr.Zero ? new Cursor(info.hCursor) : Cursors.Default;
            }
        }

        public static void MoveTo(Point location, Duration moveTime)
        {
            MovePointer(Position, ScreenLocation.From(location), moveTime, p => Position = Point.Round(p), null);
        }

        public static void MoveTo(Element element, Location location, Duration moveTime)
        {
            MovePointer(Position, ScreenLocation.From(location ?? Location.Center, element), moveTime, p => Position = Point.Round(p), null);
        }

        public static void Click(Element element, MouseButtons buttons, Location location, int times, Duration moveTime)
        {
            MoveTo(element, location, moveTime);
            for (var i = 0; i < times; i++)
            {
                ButtonDown(buttons);
                ButtonUp(buttons);
            }
        }

        public static void Click(Element element, Duration moveTime)
        {
            Click(element, MouseButtons.Left, Location.Center, 1, moveTime);
        }

        public static void Click(Element element)
        {
            Click(element, MouseButtons.Left, Location.Center, 1, DefaultMoveTime);
        }

        public static void DoubleClick(Element element, MouseButtons buttons, Location location, Duration moveTime)
        {
            Click(element, buttons, location, 2, moveTime);
        }

        public static void ButtonDown(MouseButtons buttons)
        {
            SendButtons(buttons, true);
        }

        public static void ButtonUp(MouseButtons buttons)
        {
            SendButtons(buttons, false);
        }

        /// <summary>
        /// Moves a pointer from <paramref name="start"/> to <paramref name="end"/> within
        /// <paramref name="moveTime"/>, reporting each intermediate point to <paramref name="move"/>.
        /// </summary>
        internal static void MovePointer(Point start, ScreenLocation end, Duration moveTime, Action<PointF> move, Action done)
        {
            var mode = GetInterpolationMode();
            var total = moveTime == null ? 0 : Math.Max(0, (int)moveTime.TimeSpan.TotalMilliseconds);
            var steps = mode == MouseInterpolationMode.None ? 0 : total / StepIntervalMs;
            var target = end.Evaluate();
            for (var i = 1; i <= steps; i++)
            {
                var t = (double)i / (steps + 1);
                if (mode == MouseInterpolationMode.Optimized)
                    t = 1 - (1 - t) * (1 - t);
                target = end.LastValue ?? target;
                move(new PointF((float)(start.X + (target.X - start.X) * t), (float)(start.Y + (target.Y - start.Y) * t)));
                Thread.Sleep(StepIntervalMs);
            }
            move(end.Evaluate());
            done?.Invoke();
        }

        private static MouseInterpolationMode GetInterpolationMode()
        {
            try
            {
                return Configuration.Current.Get<MouseInterpolationMode>(InterpolationModeKey);
            }
            catch (RanorexException)
            {
                return MouseInterpolationMode.Optimized;
            }
        }

        private static void SendButtons(MouseButtons buttons, bool down)
        {
            if ((buttons & MouseButtons.Left) != 0)
                NativeInput.SendMouse(down ? NativeInput.MOUSEEVENTF_LEFTDOWN : NativeInput.MOUSEEVENTF_LEFTUP, 0);
            if ((buttons & MouseButtons.Right) != 0)
                NativeInput.SendMouse(down ? NativeInput.MOUSEEVENTF_RIGHTDOWN : NativeInput.MOUSEEVENTF_RIGHTUP, 0);
            if ((buttons & MouseButtons.Middle) != 0)
                NativeInput.SendMouse(down ? NativeInput.MOUSEEVENTF_MIDDLEDOWN : NativeInput.MOUSEEVENTF_MIDDLEUP, 0);
            if ((buttons & MouseButtons.XButton1) != 0)
                NativeInput.SendMouse(down ? NativeInput.MOUSEEVENTF_XDOWN : NativeInput.MOUSEEVENTF_XUP, 1);
            if ((buttons & MouseButtons.XButton2) != 0)
                NativeInput.SendMouse(down ? NativeInput.MOUSEEVENTF_XDOWN : NativeInput.MOUSEEVENTF_XUP, 2);
        }
    }
}
