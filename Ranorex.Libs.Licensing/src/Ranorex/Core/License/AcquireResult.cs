using System;
using System.Linq;

namespace Ranorex.Core.License {
    /// <summary>
    /// Possible results of lease acquisitions.
    /// </summary>
    public enum AcquireLicenseStatus {
        Success,
        Failed,
        FailedOutOfLicenses,
        FailedNotAllowed,
        FailedInvalidProtocolVersion,
        FailedConnection,
        FailedLicenseTypeMismatch
    }    //AcquireLicenseStatus

    /// <summary>
    /// Aggregates the possible outcomes of an acquire lease request.
    /// </summary>
    public struct AcquireResult {
        /// <summary>
        /// Is the returned lease valid i.e. the lease was successfully acquired.
        /// </summary>
        public bool Valid;

        /// <summary>
        /// The status of the request.
        /// </summary>
        public AcquireLicenseStatus Status;

        /// <summary>
        /// The reply which has been transferred from the license agent.
        /// </summary>
        public string Reply;

        /// <summary>
        /// The License epoch.
        /// </summary>
        public int LicEpoch;

        /// <summary>
        /// The RGLAgent flags value used to identify different modes of operation.  
        /// </summary>
        public ProductFeaturesFlags Flags;

        /// <summary>
        /// The final error message returned by RGLAgent, if any.
        /// </summary>
        public string StatusMessage;
    }    //AcquireResult
}
