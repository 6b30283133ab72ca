/*
 * Identifies web destinations by value; IWebIO takes these to test reachability or open the site.
 */
namespace Ranorex.Dex.Common.Util;

public enum CommonUrls
{
    LinkRanorexMainPage,
    LinkFloatingLicenseInfo,
    LinkRanorexBuyPage,
    LinkRanorexRemoteLandingPage,
    LinkRanorexRemoteTroubleshooting,
    LinkRanorexDownloadArchive,
    LinkTaggingHelp,
    SupportMicrosoftKB2468871,
    LinkRanorexRuntimeDownloadBaseUri
}
