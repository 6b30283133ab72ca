/*
 * Finds the native window that renders an embedded object element and adds it as a win32 child.
 * The window is first located by hit-testing the center of the element's screen rectangle. It is
 * then widened to the highest ancestor window that still fits inside that rectangle, after the
 * rectangle is inflated by a tenth of its size on each side.
 */
namespace Ranorex.Plugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using NLog;

    using Ranorex.Core;
    using Ranorex.Core.WinApi;

    /// <summary>
    /// A rule populating `&lt;object /&gt;` web elements at the moment.
    /// </summary>
    public class WebObjectChildrenRule : LineageGlueRule
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// CTor of `WebObjectChildrenRule`.
        /// </summary>
        public WebObjectChildrenRule()
            : base(
                "web_object_child_elements",
                "Creates the win32 child element for embedded object tags.",
                "web",
                "win32",
                LineageGlueRule.Action.Create,
                new string[0],
                new string[0]
        )
        {
            // Empty
        }

        /// <summary>
        /// Works for local and remote web elements whose tag is "object"; any other source returns
        /// without adding a child. ieHandle bounds the window search.
        /// </summary>
        public override void Execute(GlueRuleExecutionState state)
        {
            var webEl = state.SourceFlavorElement as WebFlavorElement;
            var webRemoteEl = state.SourceFlavorElement as WebRemoteFlavorElement;
            var ieHandle = IntPtr.Zero;

            if (webEl != null && webEl.Tag == "object")
            {
                ieHandle = webEl.superParent.IeHandle;
            }
            else if (webRemoteEl != null && webRemoteEl.Tag == "object")
            {
                ieHandle = webRemoteEl.IeHandle;
            }
            else
            {
                return;
            }

            var rect = state.SourceElement.ScreenRectangle;
            // The hit point is the rectangle's center. For a rectangle at (100, 50) sized 200 by
            // 100, the point is (200, 100).
            var posPt = rect.Location + new Size(rect.Width / 2, rect.Height / 2);
            var hwnd = Win32.WindowFromPointEx(posPt, ieHandle);
            logger.Trace(() => $"WFPEx hwnd:{hwnd} rect:{rect} class:{Win32Flavor.GetClassName(hwnd)}");
            if (hwnd == IntPtr.Zero)
            {
                // When the first hit test finds no window, a search for the deepest descendant at
                // that point is tried instead.
                hwnd = Win32.DeepestDescendantFromPoint(posPt, ieHandle);
                logger.Trace(() => $"DDFP hwnd:{hwnd} rect:{rect} class:{Win32Flavor.GetClassName(hwnd)}");
            }

            var parentWnd = hwnd;

            // Inflate grows each side, so a 200 by 100 rectangle becomes 240 by 120. This lets
            // windows slightly larger than the element still count as fitting.
            rect.Inflate(rect.Width / 10, rect.Height / 10);
            logger.Trace(() => $"Container rect={rect}");

            var wndsystem = new List<IntPtr>();
            // Climbs parent windows until reaching ieHandle, a null parent or an "Internet
            // Explorer_Server" window. Windows that don't fit are skipped but the climb continues,
            // so later entries are higher ancestors.
            while (parentWnd != ieHandle)
            {
                var p = Win32.GetAncestor(parentWnd, Win32.GetAncestorFlag.GetParent);
                logger.Trace(() => $"Looking at hwnd:{p} class:{Win32Flavor.GetClassName(p)}");
                if (p == IntPtr.Zero || Win32Flavor.GetClassName(p) == "Internet Explorer_Server")
                {
                    break;
                }

                Win32.GetWindowRect(p, out Rectangle wndRect);
                logger.Trace(() => $"wnd rect:{wndRect}");
                if (!rect.Contains(wndRect))
                {
                    logger.Trace(() => $"skip because too small!");
                }
                else
                {
                    wndsystem.Add(p);
                }

                parentWnd = p;
            }

            if (wndsystem.Count > 0)
            {
                // The last entry is the highest ancestor that still fits the inflated rectangle.
                parentWnd = wndsystem[wndsystem.Count - 1];
            }
            else
            {
                parentWnd = hwnd;
            }

            if (parentWnd != IntPtr.Zero && !Win32Flavor.Instance.IsFilteredWindow(parentWnd, false))
            {
                var win32flavorElement = new Win32FlavorElement(parentWnd);
                var win32flavorClass = win32flavorElement.ClassName;

                logger.Trace(() => $"Adding win32flavorelement");
                // Internet Explorer_Server windows are not added here, nor are WinForms windows,
                // whose class starts with "windowsforms" in any casing.
                if (win32flavorClass != null &&
                    win32flavorClass != "Internet Explorer_Server" &&
                    !win32flavorClass.ToLowerInvariant().StartsWith("windowsforms"))
                {
                    state.AddElement(win32flavorElement);
                }
            }
        } // Execute
    } // WebObjectChildrenRule
}
