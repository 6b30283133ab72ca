/*
 * Lists iOS devices attached over USB by querying the iOS tool runner on the wrapper's background
 * thread.
 */
using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Plugin.Mobile.Tools.Ios;

namespace Ranorex.Plugin.Mobile.Discovery
{
    internal class IosUsbDiscoveryService : SyncToAsyncDiscoveryWrapper
    {
        /// <summary>
        /// A new path service and tool runner are built on every run.
        /// </summary>
        protected override IList<IRemoteEndpointInformation> DiscoverInternal()
        {
            var pathServiceFactory = new PathServiceFactory();
            var toolRunner = new IosToolRunner(pathServiceFactory.Create());
            return toolRunner.GetDeviceInfos();
        }
    }
}
