using System;

namespace Ranorex.Core
{
	/// <summary>
	/// Holds all RanoreX constants.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Version of the code generator.
		/// </summary>
		public const string CodeGenVersion = "13.0";

		/// <summary>
		/// Name of the WPF flavor.
		/// </summary>
		public const string WpfCategoryName = "wpf";

		/// <summary>
		/// Name of the Win32 flavor.
		/// </summary>
		public const string Win32CategoryName = "win32";
	}
}
