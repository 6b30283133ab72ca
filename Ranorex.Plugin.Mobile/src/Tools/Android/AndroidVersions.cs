using System;

namespace Ranorex.Plugin.Mobile
{
	/// <summary>
	/// Versions of the Android side: the instrumentation library put into apps (and named by the OS-level channel).
	/// </summary>
	internal static class AndroidVersions
	{
		/// <summary>
		/// The library release that the compatibility definition accepts as current.
		/// </summary>
		public static readonly Version Library = new Version(3, 0, 0);
	}
}
