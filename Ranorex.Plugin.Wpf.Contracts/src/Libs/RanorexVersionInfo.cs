/*
 * Holds the version as compile-time string constants at several precisions, plus two
 * System.Version values built when the class initializes. The strings and the numbers repeat one
 * another, so a version change must touch each of them.
 */
namespace Ranorex.Libs
{
  internal static class RanorexVersionInfo
  {
    public const int VersionCheckSignificantDigits = 3;
    public const string Major = "13";
    public const string Minor = "0";
    public const string Build = "0";
    public const string Revision = "0";
    public const string ProductVariant = "";
    /* ProductVariant is used for some BrandingVariants and must only include characters allowed in SemVer 2.0.0-pre-release-identifiers
     * see http://www.ietf.org/rfc/rfc3737.txt */
    public const string ProductVariantSelfTest = "SelfTest";
    public const string ProductVariantBeta = "Beta";
    public const string ShortVersion = "13.0";
    public const string MainVersion = "13.0.0";
    public const string FullVersion = "13.0.0.0";
    public const string FullSemVer2Version = "13.0.0-git.efd545f5";
    public const string PreReleaseVersionInformation = "";
    public static readonly System.Version Version = new System.Version(13, 0, 0);
    public static readonly System.Version LatestBreakingChangeVersion = new System.Version("13.0.0.0");
  }
}
