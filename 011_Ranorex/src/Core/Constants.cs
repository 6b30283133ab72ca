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
	}
}
