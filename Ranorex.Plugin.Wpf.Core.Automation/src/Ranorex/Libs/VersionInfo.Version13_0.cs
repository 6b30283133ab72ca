namespace Ranorex.Libs
{
	using System;


	/// <summary>
	/// Single place for the product version in numeric, dotted-string and SemVer forms.
	/// </summary>
	internal static class VersionInfo
	{
		/// <summary>
		/// Specifies which digits (from Major to Revision) should be significant when performing version checks. 
		/// </summary>
		public const int VersionCheckSignificantDigits = 3;

		public const string Major = "13";
		public const string Minor = "0";
		public const string Build = "0";
		public const string Revision = "0";

		/// <summary>
		/// Built from numbers rather than from the string constants above, so it must be kept in
		/// step with Major, Minor and Build by hand.
		/// </summary>
		public static readonly Version Version = new System.Version(13, 0, 0);

		/// <summary>
		/// Version string for special product variants.
		/// </summary>
		public const string ProductVariant = "";

		public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
		public const string MainVersion = Major + "." + Minor + "." + Build;
		public const string ShortVersion = Major + "." + Minor;

		public static readonly Version LatestBreakingChangeVersion = new System.Version("13.0.0.0");

		public const string ProductVariantSelfTest = "SelfTest";
		public const string ProductVariantBeta = "Beta";

		public const string FullSemVer2Version = "13.0.0-git.efd545f5";

		public const string PreReleaseVersionInformation = "";
	}
}
