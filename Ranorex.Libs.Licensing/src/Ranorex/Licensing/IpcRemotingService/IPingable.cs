namespace Ranorex.Licensing.IpcRemotingService
{
    /// <summary>
    /// Object that can be pinged.
    /// </summary>
    public interface IPingable : Ranorex.Core.IpcRemotingService.IPingable
    {
        /// <summary>
        /// Ping this instance.
        /// </summary>
        void Ping();
    }
}
