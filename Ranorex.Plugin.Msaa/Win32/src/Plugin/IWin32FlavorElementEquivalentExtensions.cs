using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Finds the native window element of a flavor element.
	/// </summary>
	public static class IWin32FlavorElementEquivalentExtensions
	{
		/// <summary>
		/// Returns the element itself when it is a native window element, the window it stands over when it
		/// has one, else null.
		/// </summary>
		public static Win32FlavorElement AsEquivalentWin32FlavorElement(this FlavorElement flavorElement)
		{
			var win32 = flavorElement as Win32FlavorElement;
			if (win32 != null)
			{
				return win32;
			}
			var equivalent = flavorElement as IWin32FlavorElementEquivalent;
			return equivalent != null ? equivalent.Win32FlavorElement : null;
		}
	}
}
