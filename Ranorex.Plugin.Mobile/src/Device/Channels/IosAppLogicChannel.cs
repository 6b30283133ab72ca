/*
 * Specializes the base app channel for iOS: it passes the device information, protocol channel and
 * cache to the base constructor and overrides the post-connect hook with an empty body.
 */
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    internal class IosAppLogicChannel : AppLogicChannel
    {
        public IosAppLogicChannel(IRemoteEndpointInformation deviceInfo, IProtocolChannel protocolChannel, Cache.IChannelCache cache)
            : base(deviceInfo, protocolChannel, cache)
        { }

        protected override void PostConnectInit()
        {
        }

        /// <summary>
        /// Reads the configured maximum table cell count and sends it in a SetRuntimeConfiguration
        /// struct; the response is not inspected.
        /// </summary>
        private void UpdateRuntimeConfiguration()
        {
            var config = IosRuntimeConfiguration.CreateFromConfig();
            var request = MethodCallFactory.CreateMethodCall("SetRuntimeConfiguration", config.ToXmlRpcStruct());
            protocolChannel.Call(request, XmlRpcProtocolChannel.DefaultTimeout);
        }
    }
}
