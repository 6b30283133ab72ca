/*
 * Represents charm windows of class Shell_CharmWindow as immersive window elements. Visible
 * requires the element to be enabled and to have at least one UIA child. Any exception during the
 * child lookup goes to HandleException and yields false. A Form role reported by the base is
 * changed to Container.
 */
using Ranorex.Core;
using System;
using System.Windows.Automation;

namespace Ranorex.Plugin.WinApp
{
    public class WinAppCharmsFlavorElement : ImmersiveWindowFlavorElement
    {
		protected WinAppCharmsFlavorElement(AutomationElement uiElement, Win32FlavorElement win32FlavorElement)
            : base(uiElement, win32FlavorElement)
        { }

		public override bool Visible
		{
			get
			{
				if(!Enabled) return false;

				try
				{
					// One child is enough, so FindFirst stops at the first match instead of
					// enumerating all children.
					return UiElement.FindFirst(TreeScope.Children, Condition.TrueCondition) != null;
				}
				catch(Exception e)
				{
					HandleException(e);
					return false;
				}
			}
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

			if(role == Role.Form)
				role = Role.Container;
		}

        internal static bool Create(AutomationElement uiElement, Win32FlavorElement candidate, String className, out ImmersiveWindowFlavorElement iwFlavorElement)
        {
            if (className == SHELL_CHARM_WINDOW_CLASSNAME)
            {
                iwFlavorElement = new WinAppCharmsFlavorElement(uiElement, candidate);
                return true;
            }

            // For any other class name, the method returns false and a null element.
            iwFlavorElement = null;
            return false;
        }
    }
}
