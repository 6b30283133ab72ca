namespace Common
{
    /// <summary>Identifies the status of a connection after an action (self defined)</summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// cstUnknown is the value before any connect attempt; cstNew is never assigned.
        /// </summary>
        cstUnknown,
        cstConnect,
        cstDisconnect,
        cstNew,
        cstConnectError
    }
}
