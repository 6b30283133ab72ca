/*
 * Names the services whose URLs IWebOperationsService resolves and opens.
 */
namespace Ranorex.Core.Utils.IO
{
    internal enum RanorexUrl
    {
        MobileDownloadArchive,
        Download,
        MobileInstrumentation,
    }
}
