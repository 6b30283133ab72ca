using System.Collections.Generic;
using Ranorex.Licensing.IpcRemotingService;

namespace Ranorex.Tools.LicenseService {
    public interface IRanorexLicenseService : IPingable {
        /// <summary>
        /// Returns a list of all cached license infos, sorted by serial numbers
        /// ascending (0, 1, 2, ...)
        /// </summary>
        /// <returns></returns>
        Dictionary<int, FormattedLicenseInfo> GetLicenseInfos();

        /// <summary>
        /// Adds a new license key and tries to immidiately retrieve the license
        /// and authenticate any available device(s).
        /// </summary>
        void AddAndAuthLicenseKey(string key);

        void RenewLicense(int serialNo);

        void AddLicense(string licenseText);

        ICollection<string> GetOldLicensesToInvalidate(string licenseText);

        bool IsInvalidatedLicense(string licenseText);

        TransferStatus TransferLicense(int serialNo, out string errorMessage);

        void RemoveLicense(int serialNo);

        void CreateRanorexLeaseCsvDump(string destinationFilePath, int lastN);

        void ClearRanorexLeaseLog();

        void CreateRanorexLeaseXmlDump(string destinationFilePath, int lastN);
    }
}
