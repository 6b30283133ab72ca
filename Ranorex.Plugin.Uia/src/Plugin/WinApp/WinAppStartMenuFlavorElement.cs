/*
 * Represents the Start screen launcher window. EnsureVisible tries two ways to show it: first it
 * invokes the background window through its InvokePattern, then, if still not visible, it presses
 * and releases the left Windows key. EnsureVisible returns true whether or not either attempt
 * worked.
 */
using System;
using System.Windows.Automation;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Cursor = System.Windows.Forms.Cursor;
using Size = System.Drawing.Size;
using Win32 = Ranorex.Core.WinApi.Win32;

namespace Ranorex.Plugin.WinApp
{
	/// <summary>
	/// Windows 8 Start Screen
	/// </summary>
	public class WinAppStartMenuFlavorElement : ImmersiveWindowFlavorElement
	{
		private WinAppStartMenuFlavorElement(AutomationElement uiElement, Win32FlavorElement win32FlavorElement)
		    : base(uiElement, win32FlavorElement)
		{}

		public override bool EnsureVisible()
		{
			if (!this.Visible)
			{
				try
				{
					// BgWindow is shown when the start menu is opened
					var bgWindow = Win32.FindWindow(ImmersiveWindowFlavorElement.IMMERSIVE_BG_WINDOW_CLASSNAME, null);
					var uiElement = UiaFlavorElement.UiaElementFromHandle(bgWindow, false);
					if (uiElement != null)
					{
						var bgElem = new UiaFlavorElement(uiElement, null);
						var invokePattern = bgElem.TryGetCurrentPattern<InvokePattern>(InvokePattern.Pattern);
						if (invokePattern != null)
						{
							invokePattern.Invoke();
							Application.DoEvents(); // notify listeners
						}
					}
				}
				catch(Exception x)
				{
					// Lookup or invoke failures go to HandleException and do not prevent the
					// keyboard fallback.
					this.HandleException(x);
				}

				// Checked again so that the key press happens only when the invoke did not already
				// show the launcher.
				if (!this.Visible)
				{
					Keyboard.Down(Keys.LWin);
					Keyboard.Up(Keys.LWin);
				}
			}
			return true;
		}

		internal static bool Create(AutomationElement uiElement, Win32FlavorElement candidate, string className, out ImmersiveWindowFlavorElement iwFlavorElement)
		{
			if (className == ImmersiveWindowFlavorElement.IMMERSIVE_LAUNCHER_CLASSNAME)
			{
				iwFlavorElement = new WinAppStartMenuFlavorElement(uiElement, candidate);
				return true;
			}
			iwFlavorElement = null;
			return false;
		}
	}
}
