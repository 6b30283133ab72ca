/*
 * Win32 window-style helpers plus a z-order test that finds out whether other processes' windows
 * cover a target window. The Get/Set/Unset methods read and write the style words through
 * GetWindowLongPtr and SetWindowLongPtr, and always start from the current value. IsObstructing
 * walks window handles from the top of the z-order down to the target. It needs an
 * ObstructionTarget built by ObstructionTarget.From, which captures the target's handle, owning
 * process id and screen rectangle at that moment.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Client.Agent
{
    internal static class NativeStyles
    {
        /// <summary>
        /// Passing IntPtr.Zero to GetTopWindow starts the walk at the topmost top-level window,
        /// which is why IsObstructing is called on this value.
        /// </summary>
        public static readonly IntPtr RootWindow = IntPtr.Zero;

        /// <summary>
        /// Visits the siblings above the target in z-order and stops on reaching the target or the
        /// end of the chain. Windows owned by the target's process are skipped, together with their
        /// children. Any other window counts when it is visible and overlaps the target by more
        /// than 20 px in both width and height. If it does not, its own child windows are searched
        /// recursively, with no target handle to stop at. Example: target (0,0,100,100) and window
        /// (90,0,100,100) intersect 10x100, so that window alone does not obstruct.
        /// </summary>
        public static bool IsObstructing(this IntPtr parentWindow, ObstructionTarget target)
        {
            for (var hwnd = NativeMethods.GetTopWindow(parentWindow);
                hwnd != IntPtr.Zero && hwnd != target.Window;
                hwnd = NativeMethods.GetWindow(hwnd, NativeMethods.GetWindowCmd.GW_HWNDNEXT))
            {
                uint pid;
                NativeMethods.GetWindowThreadProcessId(hwnd, out pid);
                if (target.Pid != pid)
                {
                    if (NativeMethods.IsWindowVisible(hwnd))
                    {
                        NativeMethods.RECT rect;
                        if (NativeMethods.GetWindowRect(hwnd, out rect))
                        {
                            // When the rectangles do not overlap, Rect.Intersect yields
                            // Rect.Empty, whose negative-infinity size fails both comparisons
                            // below.
                            var intersection = GetIntersection(target.Rectangle, rect.ToWpfRect());
                            // Mimimum 20x20 px intersection to be considered.
                            if (intersection.Height > 20 && intersection.Width > 20)
                            {
                                return true;
                            }
                        }
                    }
                    if (IsObstructing(hwnd, target))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static NativeMethods.WindowStyles GetStyles(this IntPtr windowHandle)
        {
            CheckValidWindow(windowHandle);
            // GetWindowLongPtr can return a sign-extended value on 64-bit, so only the low 32 bits
            // are kept. For example, 0xFFFFFFFF80000000 becomes 0x80000000 before it is cast to
            // the enum.
            return (NativeMethods.WindowStyles)(uint)(NativeMethods.GetWindowLongPtr(windowHandle, NativeMethods.WindowLong.Style).ToInt64() & uint.MaxValue);
        }

        public static NativeMethods.WindowStylesExtended GetExtendedStyles(this IntPtr windowHandle)
        {
            CheckValidWindow(windowHandle);
            return (NativeMethods.WindowStylesExtended)(uint)(NativeMethods.GetWindowLongPtr(windowHandle, NativeMethods.WindowLong.ExtendedStyle).ToInt64() & uint.MaxValue);
        }

        /// <summary>
        /// Adds bits and keeps every style bit already set. Example: current 0x1 with styles 0x4 is
        /// written back as 0x5.
        /// </summary>
        public static void SetStyles(this IntPtr windowHandle, NativeMethods.WindowStyles styles)
        {
            CheckValidWindow(windowHandle);
            var finalStyleValue = GetStyles(windowHandle);
            finalStyleValue |= styles;
            NativeMethods.SetWindowLongPtr(windowHandle, NativeMethods.WindowLong.Style, new IntPtr((long)(uint)finalStyleValue));
        }

        public static void SetExtendedStyles(this IntPtr windowHandle, NativeMethods.WindowStylesExtended styles)
        {
            CheckValidWindow(windowHandle);
            var finalStyleValue = GetExtendedStyles(windowHandle);
            finalStyleValue |= styles;
            NativeMethods.SetWindowLongPtr(windowHandle, NativeMethods.WindowLong.ExtendedStyle, new IntPtr((long)(uint)finalStyleValue));
        }

        /// <summary>
        /// Clears only the given bits. Example: current 0x5 minus 0x4 is written back as 0x1.
        /// </summary>
        public static void UnsetStyles(this IntPtr windowHandle, NativeMethods.WindowStyles styles)
        {
            CheckValidWindow(windowHandle);
            var finalStyleValue = GetStyles(windowHandle);
            finalStyleValue = finalStyleValue & ~styles;
            NativeMethods.SetWindowLongPtr(windowHandle, NativeMethods.WindowLong.Style, new IntPtr((long)(uint)finalStyleValue));
        }

        public static void UnsetExtendedStyles(this IntPtr windowHandle, NativeMethods.WindowStylesExtended styles)
        {
            CheckValidWindow(windowHandle);
            var finalStyleValue = GetExtendedStyles(windowHandle);
            finalStyleValue = finalStyleValue &~ styles;
            NativeMethods.SetWindowLongPtr(windowHandle, NativeMethods.WindowLong.ExtendedStyle, new IntPtr((long)(uint)finalStyleValue));
        }

        /// <summary>
        /// Rect is a struct, so left is a copy, and intersecting it leaves the caller's rectangle
        /// unchanged.
        /// </summary>
        public static Rect GetIntersection(this Rect left, Rect right)
        {
            left.Intersect(right);
            return left;
        }

        /// <summary>
        /// This is the only check on the handle: a zero handle throws, but a non-zero handle that
        /// is stale or invalid is passed through to the native calls.
        /// </summary>
        private static void CheckValidWindow(IntPtr windowHandle)
        {
            if (windowHandle == IntPtr.Zero)
                throw new ArgumentOutOfRangeException(nameof(windowHandle), "Window handle cannot be 0.");
        }

        [Conditional("DEBUG")]
        private static void CheckEnumRange(ulong rawStyleUL, IntPtr rawStyle)
        {
        }
    }

    /// <summary>
    /// The constructor is private, so values come only from From, which refuses a zero handle or a
    /// window whose rectangle cannot be read.
    /// </summary>
    internal struct ObstructionTarget
    {
        public readonly IntPtr Window;
        public readonly uint Pid;
        public readonly Rect Rectangle;

        ObstructionTarget(IntPtr window, uint pid, Rect rectangle)
        {
            this.Window = window;
            this.Pid = pid;
            this.Rectangle = rectangle;
        }

        public static Opt<ObstructionTarget> From(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero)
            {
                return Opt<ObstructionTarget>.None;
            }
            NativeMethods.RECT rect;
            if (!NativeMethods.GetWindowRect(hwnd, out rect))
            {
                return Opt<ObstructionTarget>.None;
            }
            var rectangle = rect.ToWpfRect();
            uint pid;
            // The thread id returned by this call is ignored; only the process id is kept, and
            // IsObstructing compares it against other windows' owners.
            NativeMethods.GetWindowThreadProcessId(hwnd, out pid);
            return Opt.From(new ObstructionTarget(hwnd, pid, rectangle));
        }
    }
}
