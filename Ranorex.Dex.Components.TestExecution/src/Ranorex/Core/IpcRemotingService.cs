// ReSharper disable once CheckNamespace
namespace Ranorex.Core
{
    /// <summary>
    /// Holds only the ping interface; the class itself declares no members.
    /// </summary>
    public class IpcRemotingService
    {
        /// <summary>
        /// Remote object that enables pinging the ipc service
        /// </summary>
        public interface IPingable
        {
            /// <summary>
            /// Simply does nothing
            /// </summary>
            void Ping();
        }
    }
}
