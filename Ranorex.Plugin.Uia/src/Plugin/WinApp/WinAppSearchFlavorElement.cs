/*
 * Represents the search pane and search results windows as Container elements. Create matches
 * either class name and otherwise returns false with null. Visibility also requires focus, so an
 * open but unfocused search window reports invisible.
 */
using System.Windows.Automation;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Cursor = System.Windows.Forms.Cursor;
using Size = System.Drawing.Size;
using Win32 = Ranorex.Core.WinApi.Win32;

namespace Ranorex.Plugin.WinApp
{
	/// <summary>
	/// Windows 8 Start Screen Modern App search UI element
	/// </summary>
	public class WinAppSearchFlavorElement : ImmersiveWindowFlavorElement
	{
		private WinAppSearchFlavorElement(AutomationElement uiElement, Win32FlavorElement win32FlavorElement)
		    : base(uiElement, win32FlavorElement)
		{}

        public override bool Visible
        {
            get
            {
                return base.Visible && HasFocus;
            }
        }

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
			
			role = Role.Container;
		}

		internal static bool Create(AutomationElement uiElement, Win32FlavorElement candidate, string className, out ImmersiveWindowFlavorElement iwFlavorElement)
		{
            // Both class names map to the same element type.
            if (className == ImmersiveWindowFlavorElement.SEARCH_PANE_CLASSNAME ||
                className == ImmersiveWindowFlavorElement.SEARCH_RESULTS_CLASSNAME)
            {
                iwFlavorElement = new WinAppSearchFlavorElement(uiElement, candidate);
                return true;
            }
			iwFlavorElement = null;
			return false;
		}
	}
}
