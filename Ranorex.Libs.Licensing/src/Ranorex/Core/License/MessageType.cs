/*
 * Lists the one-byte message codes used with the agent, then aliases that give the license
 * server's names for the same codes. Several names share one value, so there are fewer distinct
 * codes than names.
 */
namespace Ranorex.Core.License {
    /// <summary>
    /// Message Types which are used to interact with the RGLAgent.
    /// </summary>
    public enum MessageType : byte{
        Fail                         = 0x09,
        InvalidProtocolVersion       = 0x0E,
        LeaseFailed                  = 0x06,
        LeaseFailedOutOfLicenses     = 0x0C,
        LeaseFailedNotAllowed        = 0x0D,
        ClientTimeoutValueRequest    = 0x0F,
        LeaseLicense                 = 0x03,
        LeaseOk                      = 0x05,
        Ping                         = 0x07,
        Pong                         = 0x08,
        /// <summary>
        /// ReleaseFailed has the same 0x06 as LeaseFailed, and ReleaseOk has the same 0x05 as
        /// LeaseOk. Comparisons cannot tell these pairs apart, and ToString may return either name.
        /// </summary>
        ReleaseFailed                = 0x06,
        ReleaseLicense               = 0x04,
        ReleaseOk                    = 0x05,
        HelloServer                  = 0x0A,
        HelloClient                  = 0x0B,
        /// <summary>
        /// Unknown is 0, the enum's default value, so an unassigned field of this type reads as
        /// Unknown.
        /// </summary>
        Unknown                      = 0x00,

        // the license server's names of the same codes
        Error                        = InvalidProtocolVersion,
        VersionQuery                 = HelloServer,
        Version                      = HelloClient,
        LeaseError                   = LeaseFailed,
        ErrorClientNotAllowed        = LeaseFailedNotAllowed,
        NoStockError                 = LeaseFailedOutOfLicenses,
        LicenseLeased                = LeaseOk,
        ReleaseError                 = ReleaseFailed,
        HeartBeat                    = Ping,
        HeartBeatAck                 = Pong,
        BeatError                    = Fail,
        ReleaseTimeOutQuery          = ClientTimeoutValueRequest,
        ReleaseTimeOutResponse       = ClientTimeoutValueRequest
    }
}  //Ranorex.Core.License
