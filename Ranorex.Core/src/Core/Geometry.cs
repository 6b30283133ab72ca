using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.WinApi;
using Ranorex.Libs.WinApi;

namespace Ranorex.Core
{
    /// <summary>
    /// Contains several geometry functions and calculations. Used for example to scroll an element that
    /// it's in the visible area of it's parent.
    /// </summary>
    public static class Geometry
    {
        /// <summary>
        /// Normalizes the given rectangle, such that both the width and height are positive.
        /// </summary>
        /// <param name="rect">Rectangle to normalize.</param>
        public static Rectangle Normalize(Rectangle rect)
        {
            if (rect.Width < 0)
            {
                rect.X += rect.Width;
                rect.Width = -rect.Width;
            }
            if (rect.Height < 0)
            {
                rect.Y += rect.Height;
                rect.Height = -rect.Height;
            }
            return rect;
        }

        internal static Point CalculateEnsureVisibleScrollPixelsOnScreen(Rectangle item, bool maximizeVisibleArea)
        {
            var screens = Screen.AllScreens;
            if (ScreensWorkingAreaContains(item, screens))
            {
                return Point.Empty;
            }

            var points = new List<Point>();

            foreach (var scr in screens)
            {
                var ownerArea = scr.WorkingArea;
                var scroll = CalculateEnsureVisibleScrollPixels(
                    ownerArea, item, false);
                AddIfNotContains(points, new Point(scroll.X, 0));
                AddIfNotContains(points, new Point(0, scroll.Y));
                AddIfNotContains(points, scroll);
                AddIfNotContains(points,
                                 new Point(item.Left - ownerArea.Left, item.Top - ownerArea.Top));
                AddIfNotContains(points,
                                 new Point(item.Right - ownerArea.Right, item.Top - ownerArea.Top));
                AddIfNotContains(points,
                                 new Point(item.Left - ownerArea.Left, item.Bottom - ownerArea.Bottom));
                AddIfNotContains(points,
                                 new Point(item.Right - ownerArea.Right, item.Bottom - ownerArea.Bottom));
            }


            points.Sort(
                (p1, p2) => (Math.Abs(p1.X) + Math.Abs(p1.Y))
                                         .CompareTo(Math.Abs(p2.X) + Math.Abs(p2.Y)));
            var targetArea = item.Width * item.Height;
            var maxVisiblePoint = Point.Empty;
            var maxVisibleArea = ContainedScreensWorkingArea(item, screens);
            foreach (var point in points)
            {
                var currentArea = ContainedScreensWorkingArea(
                    new Rectangle(item.Location - (Size) point, item.Size), screens);
                if (currentArea >= targetArea)
                {
                    return point;
                }
                if (currentArea > maxVisibleArea)
                {
                    maxVisiblePoint = point;
                    maxVisibleArea = currentArea;
                }
            }

            if (!maximizeVisibleArea)
                return Point.Empty;
            
            return maxVisiblePoint;
        }

        /// <summary>
        /// Calculates the pixel deltas by which a container must be scrolled to bring the inner item into view.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>How many pixels each the element has to be moved in X and Y direction</returns>
        public static Point CalculateEnsureVisibleScrollPixelsOnScreen(Rectangle item)
        {
            return CalculateEnsureVisibleScrollPixelsOnScreen(item, true);
        }

        /// <summary>
        /// Calculates the pixel deltas by which a container must be scrolled to bring the inner item into view.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="item">The item.</param>
        /// <returns>How many pixels each the element has to be moved in X and Y direction</returns>
        public static Point CalculateEnsureVisibleScrollPixels(Rectangle container, Rectangle item)
        {
            return CalculateEnsureVisibleScrollPixels(container, item, true);
        }

        /// <summary>
        /// Calculates the pixel deltas by which a container must be scrolled to bring the inner item into view.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="item">The item.</param>
        /// <param name="favorTopLeft">Whether to prefer top/left coordinates when scrolling applies to both
        /// horizontal deltas or vertical deltas/</param>
        /// <returns>How many pixels each the element has to be moved in X and Y direction</returns>
        public static Point CalculateEnsureVisibleScrollPixels(Rectangle container, Rectangle item,
                                                               bool favorTopLeft)
        {
            var pixels = Point.Empty;
            pixels.X = CalculateScrollPixels(
                item.Left, item.Width, container.Left, container.Width, favorTopLeft);
            pixels.Y = CalculateScrollPixels(
                item.Top, item.Height, container.Top, container.Height, favorTopLeft);
            return pixels;
        }

        private static int CalculateScrollPixels(int itemX, int itemLength,
                                                 int containerX, int containerLength, bool favorX)
        {
            var itemEnd = itemX + itemLength;
            var containerEnd = containerX + containerLength;
            var contained =
                Math.Max(0, Math.Min(itemEnd, containerEnd) - Math.Max(itemX, containerX));
            var result = 0;
            if (contained < itemLength)
            {
                if (favorX || contained < containerLength)
                {
                    if (itemLength < containerLength)
                    {
                        result = itemX - containerX;
                        if (result > 0)
                        {
                            result = itemEnd - containerEnd;
                        }
                    }
                    else
                    {
                        result = itemEnd - containerEnd;
                        if (result > 0 | favorX)
                        {
                            result = itemX - containerX;
                        }
                    }
                }
            }
            return result;
        }

        static bool ScreensWorkingAreaContains(Rectangle rect, IEnumerable<Screen> screens)
        {
            return ContainedScreensWorkingArea(rect, screens) >= rect.Width * rect.Height;
        }

        static long ContainedScreensWorkingArea(Rectangle rect, IEnumerable<Screen> screens)
        {
            long result = 0;
            foreach (var screen in screens)
            {
                var workingArea = screen.WorkingArea;
                workingArea.Intersect(rect);
                result += workingArea.Width * workingArea.Height;
            }
            return result;
        }

        static void AddIfNotContains(IList<Point> list, Point item)
        {
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Distance between two points (Manhattan)
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static double MDist(Point a, Point b)
        {
            return Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y);
        }

        /// <summary>
        /// Indicates wether the window belonging to the specified elment
        /// is in fullscreen mode.<br/>In this state the window does occupy the
        /// complete screen and contains the screen area.
        /// </summary>
        /// <param name="window">The window element.</param>
        internal static bool IsFullScreenWindow(Element window)
        {
            var value = window.GetAttributeValue("handle");
            return value is IntPtr && IsFullScreenWindow((IntPtr) value);
        }

        /// <summary>
        /// Indicates wether the window belonging to the specified handle
        /// is in fullscreen mode.<br/>In this state the window does occupy the
        /// complete screen and contains the screen area.
        /// </summary>
        /// <param name="windowHandle">The window handle.</param>
        internal static bool IsFullScreenWindow(IntPtr windowHandle)
        {
            Rectangle rect;
            return 0 == (((WindowStyles)0x00040000 /* WS_THICKFRAME */ & Win32.GetWindowStyle(windowHandle)))
                   && Win32.GetWindowRect(windowHandle, out rect)
                   && rect.Contains(Screen.FromHandle(windowHandle).Bounds);
        }

        /// <summary>
        /// Tries to determine the outer borders of the specified window element on the screen.
        /// </summary>
        /// <param name="window">The window whose dimensions are calculated.</param>		
        /// <returns>Returns <see cref="Element.ScreenRectangle"/> in case the window dimensions cannot be retrieved.</returns>
        internal static Rectangle GetScreenRectangleWithoutBorder(Element window)
        {
            var value = window.GetAttributeValue("framehandle")
                        ?? window.GetAttributeValue("handle");
            var windowScreenRect = window.ScreenRectangle;
            if (!(value is IntPtr))
                return windowScreenRect;
            return GetScreenRectangleWithoutBorder((IntPtr) value, windowScreenRect);
        }

        internal static Point CenterRectInRect(Rectangle outer, Rectangle inner)
        {
            return new Point(outer.X + (outer.Width - inner.Width) / 2,
                             outer.Y + (outer.Height - inner.Height) / 2);
        }

        internal static bool IsInsideAnyScreen(Point point)
        {
            foreach (var scr in Screen.AllScreens)
            {
                var screenBounds = scr.Bounds;
                screenBounds.Inflate(1, 1);
                if (screenBounds.Contains(point))
                    return true;
            }
            return false;
        }

        internal static Rectangle GetScreenRectangleWithoutBorder(IntPtr windowHandle, Rectangle windowScreenRect)
        {
            Rectangle rect;
            if (Win32.GetWindowRect(windowHandle, out rect))
            {
                var clientRect = Win32.GetClientScreenRectangle(windowHandle);
                var borderSizeSide = clientRect.Left - rect.Left;
                var borderSizeBottom = rect.Bottom - clientRect.Bottom;
                return new Rectangle(windowScreenRect.X + borderSizeSide,
                                     windowScreenRect.Y,
                                     windowScreenRect.Width - 2 * borderSizeSide,
                                     windowScreenRect.Height - borderSizeBottom);
            }
            return windowScreenRect;
        }
    }
}
