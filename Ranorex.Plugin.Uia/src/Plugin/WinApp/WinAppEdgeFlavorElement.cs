/*
 * Represents screen-edge input windows, which are matched by two class names, and names each one
 * by its position on its screen. The name is computed once from the element rectangle. It is null
 * when the rectangle is empty or the calculation throws. In that case Create still returns true
 * but with a null element, so the class is claimed but no element is produced. The role is always
 * Grip.
 */
using Ranorex.Core;
using System;
using System.Windows.Automation;
using System.Windows.Forms;
using LogMsgGenerator = NLog.LogMessageGenerator;


namespace Ranorex.Plugin.WinApp
{
	/// <summary>
	/// Represents an invisible WinApp edge at top, bottom or side of the screen.
	/// </summary>
    public class WinAppEdgeFlavorElement : ImmersiveWindowFlavorElement
    {
        /// <summary>
        /// Applies to both the vertical and horizontal checks and is measured in the same units as
        /// the screen bounds.
        /// </summary>
        private const int PROXIMITY_THRESHOLD = 50;

        private readonly string name;

        private WinAppEdgeFlavorElement(AutomationElement uiElement, Win32FlavorElement win32FlavorElement)
            : base(uiElement, win32FlavorElement)
        {
            // Computed once, so Name returns this stored value and does not recalculate it.
            this.name = this.CalculateName();
        }

		/// <summary>
		/// Gets the name of the element.
		/// </summary>
        public override string Name
        {
            get { return this.name; }
        }

		public override void GetElementCapabilities( Element parent, out Role role, out string[] capabilities, out string preferredCap )
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

			role = Role.Grip; // for three-points select indicator
		}

        internal static bool Create(AutomationElement uiElement, Win32FlavorElement candidate, String className, out ImmersiveWindowFlavorElement iwFlavorElement)
        {
            if (className == EDGE_UI_INPUT_WND_CLASSNAME || className == EDGE_UI_INPUT_TOP_WND_CLASSNAME)
            {
                iwFlavorElement = new WinAppEdgeFlavorElement(uiElement, candidate);

				// Create returns true even when the element is discarded, because the class name
				// matched.
				if(iwFlavorElement.Name == null)
				{
					iwFlavorElement = null; // We failed to calculate a name - discarding.
				}

				return true;
            }

            iwFlavorElement = null;
            return false;
        }

        private string CalculateName()
        {
            var associatedRect = this.ElementRectangle;
            if (associatedRect.IsEmpty) { return null; }

            try
            {
                var screen = System.Windows.Forms.Screen.FromRectangle(associatedRect);
                // The prefix is stripped from the device name before the position suffixes are
                // appended.
                var name = screen.DeviceName.Replace("\\\\.\\", string.Empty);

                var screenBounds = screen.Bounds;
                // An element whose bottom is less than 50 below the screen top is Upper, one whose
                // top is less than 50 above the screen bottom is Lower, and any other element is
                // Center.
                if (associatedRect.Bottom - screenBounds.Top < PROXIMITY_THRESHOLD)
                {
                    name += " Upper";
                }
                else if (screenBounds.Bottom - associatedRect.Top < PROXIMITY_THRESHOLD)
                {
                    name += " Lower";
                }
                else
                {
                    name += " Center";
                }

                // The horizontal suffix is appended without a space; for a device name D, a
                // rectangle at the top-left gives "D UpperLeft".
                if (associatedRect.Right - screenBounds.Left < PROXIMITY_THRESHOLD)
                {
                    name += "Left";
                }
                else if (screenBounds.Right - associatedRect.Left < PROXIMITY_THRESHOLD)
                {
                    name += "Right";
                }
                else if (!name.EndsWith("Center"))
                {
                    name += "Center";
                }

                return name;
            }
            catch (Exception e)
            {
                logger.Warn(() => "CalculateName failed. " + e);
                return null;
            }
        }
    }
}
