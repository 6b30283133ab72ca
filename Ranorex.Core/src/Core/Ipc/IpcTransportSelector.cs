/*
 * Forwards server registration and client connection to IpcRemotingService's session-scoped
 * default overloads, passing the channel and type names through unchanged.
 */
using IPingable = Ranorex.Core.IpcRemotingService.IPingable;

namespace Ranorex.Core.Ipc
{
    public static class IpcTransportSelector
    {
        public static void RegisterServer<S>(string channelName)
            where S : IPingable
        {
            IpcRemotingService.Register<S>(channelName);
        }

        public static T Connect<T>(string channelName, string implTypeName)
            where T : IPingable
        {
            return IpcRemotingService.GetClientInterface<T>(channelName, implTypeName);
        }
    }
}
