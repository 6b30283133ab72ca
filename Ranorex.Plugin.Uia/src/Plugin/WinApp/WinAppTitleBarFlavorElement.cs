/*
 * Gives the immersive title bar window the TitleBar role. Create builds it only for the matching
 * class name, and otherwise returns false with null so the shell factory chain continues.
 */
using Ranorex.Core;
using Ranorex.Core.Testing;
using System.Windows.Automation;

namespace Ranorex.Plugin.WinApp
{
	/// <summary>
	/// Windows 8 Start Screen Modern App title bar UI element
	/// </summary>
	public class WinAppTitleBarFlavorElement : ImmersiveWindowFlavorElement
	{
		private WinAppTitleBarFlavorElement(AutomationElement uiElement, Win32FlavorElement win32FlavorElement)
		    : base(uiElement, win32FlavorElement)
		{}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
					
			// Only the role differs from the base; the capabilities stay as the base produced
			// them.
			role = Role.TitleBar;
		}

		internal static bool Create(AutomationElement uiElement, Win32FlavorElement candidate, string className, out ImmersiveWindowFlavorElement iwFlavorElement)
		{
			if (className == ImmersiveWindowFlavorElement.IMMERSIVE_TITLE_BAR_CLASSNAME)
			{
				iwFlavorElement = new WinAppTitleBarFlavorElement(uiElement, candidate);
				return true;
			}
			iwFlavorElement = null;
			return false;
		}
	}
}
