/*
 * Creates a reporting service builder from credentials and upload choices. Screenshot upload
 * defaults to off.
 */
using System.Security;

namespace Ranorex.Contracts.Integrations
{
    internal interface IReportingServiceBuilderFactory
    {
        IReportingServiceBuilder Create(string username, SecureString password, bool shouldUploadVideo,
            bool shouldUploadReport, bool shouldUploadScreenshots = false);
    }
}
