namespace Ranorex.Tools.LicenseService {
    public enum TransferStatus {
        /// <summary>
        /// Transfer is available
        /// </summary>
        Available,

        /// <summary>
        /// Request failed because an online retrieval verification would end up in an overuse of transfer count alloances
        /// the retrieval causes a transfer event, while local activation does not cause such an transfer event if a valid transfer ticket is present
        /// </summary>
        UnavailableNoTransfersLeft,

        /// <summary>
        /// Request failed because the license key was invalid
        /// </summary>
        InvalidKey,

        /// <summary>
        /// Request failed because the service was not able to authenticate against the dongle
        /// </summary>
        InvalidAuthentication,

        /// <summary>
        /// Request failed because the serial was unknown locally and online
        /// </summary>
        InvalidSerial,

        /// <summary>
        /// Request failed due to some internal error (agent service not running etc.)
        /// </summary>
        InternalError,

        /// <summary>
        /// The transfer succeeded
        /// </summary>
        Success,

        /// <summary>
        /// The transfer failed for an unknown reason
        /// </summary>
        UnknownError
    }
}
