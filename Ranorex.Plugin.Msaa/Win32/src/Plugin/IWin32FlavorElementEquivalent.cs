using System;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A flavor element of another flavor that stands over a native window.
	/// </summary>
	public interface IWin32FlavorElementEquivalent
	{
		/// <summary>
		/// The native window element the element stands over.
		/// </summary>
		Win32FlavorElement Win32FlavorElement { get; }
	}
}
