/*
 * Android form of the app logic channel: it passes the device information, protocol channel and
 * cache to the base class, and does no work after connecting.
 */
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Device.Cache;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    internal class AndroidAppLogicChannel : AppLogicChannel
    {
        public AndroidAppLogicChannel(IRemoteEndpointInformation deviceInfo, IProtocolChannel protocolChannel, IChannelCache cache) 
            : base(deviceInfo, protocolChannel, cache) 
        {
        }

        protected override void PostConnectInit()
        {
        }
    }
}
