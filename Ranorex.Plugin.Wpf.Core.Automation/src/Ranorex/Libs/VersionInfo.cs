namespace Ranorex.Libs
{
	/// <summary>
	/// Version class with helper functions wrapping particular versions.
	/// </summary>
	internal static class VersionInfo
	{
		/// <summary>
		/// The count of digits to be leading significant during version checks (semantic version digits).
		/// This allows us to differ between phases.
		/// Examples:
		/// 1) For versions 1.2.3.4 and 1.2.3.5, set VersionCheckSignificantDigits to 3.
		/// 2) For versions 1.2.3.4.1 and 1.2.3.5.1, set VersionCheckSignificantDigits to 4.
		/// </summary>
		public const int VersionCheckSignificantDigits = 3;

		/// <summary>
		/// The major version number of the current product
		/// </summary>
		public const string Major = "13";
		/// <summary>
		/// The minor version number of the current product
		/// </summary>
		public const string Minor = "1";
		/// <summary>
		/// The build revision of the current product
		/// </summary>
		public const string Build = "0";
		/// <summary>
		/// The feature version number of the current product - can be combined with seldom used product variants
		/// </summary>
		public const string Revision = "0";

		/// <summary>
		/// A variable product type - it allows compilations that compile for very special future changes
		/// that otherwise populated many versions or change the main version on product level only.
		/// This variable version is separated from the main version and can be omitted in main selfcontained
		/// compilation unit (see Assemblies/Libs/Version.cs)
		/// </summary>
		public const string ProductVariant = "";

		/// <summary>
		/// A constant string for a selftest version
		/// </summary>
		public const string ProductVariantSelfTest = "SelfTest";

		/// <summary>
		/// A constant string for a beta version
		/// </summary>
		public const string ProductVariantBeta = "Beta";

		/// <summary>
		/// Built from the string constants at compile time, so with Major "13" and Minor "1" this
		/// yields "13.1"; changing a component updates every derived string.
		/// </summary>
		public const string ShortVersion = Major + "." + Minor;
		/// <summary>
		/// Appends Build, giving "13.1.0"; this three-part form matches
		/// VersionCheckSignificantDigits being 3.
		/// </summary>
		public const string MainVersion = ShortVersion + "." + Build;
		public const string FullVersion = MainVersion + "." + Revision;
		/// <summary>
		/// Uses MainVersion rather than FullVersion, so the revision never appears here and the
		/// suffix follows the hyphen, e.g. "13.1.0-git.007b3b13".
		/// </summary>
		public const string FullSemVer2Version = MainVersion + "-git.007b3b13";
		public const string PreReleaseVersionInformation = "";

		/// <summary>
		/// The full main version as System.Version
		/// </summary>
		public static readonly System.Version Version = new System.Version(System.Int32.Parse(Major), System.Int32.Parse(Minor), System.Int32.Parse(Build));

		/// <summary>
		/// The version where the latest breaking change has been introduced
		/// </summary>
		public static readonly System.Version LatestBreakingChangeVersion = new System.Version("13.0.0.0");
	}
}
