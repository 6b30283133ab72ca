/*
 * Builds charms bar elements for windows whose class name is NativeHWNDHost. Create always
 * produces an element for that class and uses replacesCandidate to report whether the automation
 * id is one of the two known ids, which tells the caller whether the element replaces the Win32
 * candidate. The automation id is cached at construction, and the bar with the matching id gets
 * the ToolBar role. EnsureVisible sends a Windows+C key chord when the bar is not visible.
 */
using Ranorex.Core;
using System;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinApp
{
    public class WinAppCharmsBarFlavorElement : WinAppCharmsFlavorElement
    {
        private static readonly string CHARM_BAR_AUTOMATION_ID = "Charm Bar";
        private static readonly string CHARM_CLOCK_DATE_AUTOMATION_ID = "TDBN";

        private readonly string cachedAutomationId;

        private WinAppCharmsBarFlavorElement(AutomationElement uiElement, Win32FlavorElement win32FlavorElement)
            : base(uiElement, win32FlavorElement)
        {
            // Read once here, and GetElementCapabilities compares against this stored value.
            this.cachedAutomationId = this.AutomationId;
        }

		public override bool EnsureVisible()
        {
             if(!Visible) // workaround to show charm bar when activating window + key, perhaps not needed in future builds of windows8
                {
					// The keys are pressed and released in nested order: Win down, C down, C up,
					// Win up.
					Keyboard.Down(Keys.LWin);
					Keyboard.Down(Keys.C);
					Keyboard.Up(Keys.C);
					Keyboard.Up(Keys.LWin);
                }
		
			// Returns true whether or not the bar became visible, because nothing checks the
			// result of the key chord.
			return true;
		}

		public override void GetElementCapabilities( Element parent, out Role role, out string[] capabilities, out string preferredCap )
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

			if(this.cachedAutomationId == CHARM_BAR_AUTOMATION_ID)
				role = Role.ToolBar; // bar from bottom-left to top-right containing charm icons
		}

        internal static bool Create(AutomationElement uiElement, Win32FlavorElement candidate, String className, out ImmersiveWindowFlavorElement iwFlavorElement, out bool replacesCandidate)
        {
            if (className == NATIVE_HWND_HOST_CLASSNAME)
            {
                iwFlavorElement = new WinAppCharmsBarFlavorElement(uiElement, candidate);

                // for some reason, the NativeHWNDHost element appears (e.g. on touching top-left) in those two cases.
                var automationId = iwFlavorElement.AutomationId;
                // For example, the id "TDBN" sets replacesCandidate to true, while any other id
                // leaves it false and Create still returns true.
                replacesCandidate = automationId == CHARM_BAR_AUTOMATION_ID || automationId == CHARM_CLOCK_DATE_AUTOMATION_ID;
                return true;
            }

            iwFlavorElement = null;
            replacesCandidate = false;
            return false;
        }
    }
}
