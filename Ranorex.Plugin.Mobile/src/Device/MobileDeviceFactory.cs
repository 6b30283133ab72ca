/*
 * Builds a MobileDevice for one endpoint. It looks up that endpoint's compatibility map and tool
 * runner, then passes both to the device, along with a state-manager factory that shares this
 * factory's channel factory and a callback that writes updated endpoint information back into the
 * given store.
 */
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.Device.State;
using Ranorex.Plugin.Mobile.Device.Storage;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;
using Ranorex.Plugin.Mobile.Device.Compatibility;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.Device
{
   /// <summary>
   ///     Factory for MobileDevice objects. 
   /// </summary>
   class MobileDeviceFactory : IMobileDeviceFactory
   {
      readonly IChannelFactory channelFactory;
      readonly ICompatibilityDefinitionProvider compatibilityProvider;

      public MobileDeviceFactory(IChannelFactory channelFactory, ICompatibilityDefinitionProvider compatibilityProvider)
      {
         this.channelFactory = channelFactory;
         this.compatibilityProvider = compatibilityProvider;
      }

      /// <summary>
      /// Creates a IMobileDevice instance from the given Endpointinformation
      /// </summary>
      public IMobileDevice Create(EndpointInformation epi, IDeviceStore store)
      {
         var compatitiblityMap = compatibilityProvider.GetCompatitiblityMap(epi);
         IToolRunner toolRunner = channelFactory.GetToolRunner(epi);
         // The callback casts with 'as', so any argument that is not an EndpointInformation
         // reaches store.Update as null.
         return new MobileDevice(epi, new DeviceStateManagerFactory(channelFactory), compatitiblityMap, toolRunner,
            // to make sure to store updated infos by callback
                                 i => store.Update(i as EndpointInformation));
      }
   }
}
