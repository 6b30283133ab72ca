/*
 * Replaces win32 elements for IE server windows, and for ComboLBox windows of an iexplore process,
 * when their parent is the desktop, with a WebTopLevelFlavorElement. Before adding the new
 * element, it queries MSAA just above and just below the window.
 */
using System;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Plugin;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Implements the LineageGlueRule for top level windows spawned by IE
    /// </summary>
    public class WebDocumentTopLevelRule : LineageGlueRule
    {
        public WebDocumentTopLevelRule()
            : base("web_documents_toplevel", "Handles top level windows spawned by IE.", "win32", "win32", LineageGlueRule.Action.Replace)
        {
        }

        /// <summary>
        /// Implements LineageGlueRule.Execute()
        /// </summary>
        public override void Execute(GlueRuleExecutionState state)
        {
            var statev = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
            // Skipping elements that are already WebTopLevelFlavorElement keeps the rule from
            // wrapping its own output again.
            if (statev != null &&
                !(statev is WebTopLevelFlavorElement))
            {
                if (statev.ClassName == "Internet Explorer_Server" ||
                    (statev.ClassName == "ComboLBox" && string.Equals(statev.ProcessName, "iexplore", StringComparison.OrdinalIgnoreCase)))
                {
                    var hwnd = statev.Handle;
                    // Only windows whose parent is the desktop window are handled.
                    if (Win32.GetAncestor(statev.Handle, Win32.GetAncestorFlag.GetParent) ==
                        Win32.GetDesktopWindow())
                    {
                        var tlStates = new WebTopLevelFlavorElement(hwnd);
                        // Initiate the MSAA
                        var points = tlStates.ElementRectangle;
                        try
                        {
                            int elemChild;
                            // The points lie 3 pixels right of the left edge, 3 pixels above the
                            // top and 3 pixels below the bottom; both results are discarded.
                            Msaa.AccessibleObjectFromPoint(new System.Drawing.Point(points.Location.X + 3, points.Location.Y - 3),
                                out elemChild);

                            Msaa.AccessibleObjectFromPoint(
                                new System.Drawing.Point(points.Location.X + 3, points.Location.Y + points.Height + 3),
                                out elemChild);

                        }
                        catch (Exception)
                        {
                            // Ignore it as it is object is out of screen
                        }
                        state.AddElement(tlStates);
                    }
                }
            }
        }
    }
}
