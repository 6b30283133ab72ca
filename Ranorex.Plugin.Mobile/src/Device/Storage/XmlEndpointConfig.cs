using Ranorex.Libs.Xml;
using Ranorex.Plugin.Mobile.JalvaLor;

namespace Ranorex.Plugin.Mobile.Device.Storage
{
   /// <summary>
   ///    Implementation of a device store that stores the endpoints in default
   ///    app settings of the remoting plugin
   /// </summary>
   internal sealed class XmlEndpointConfig : IXmlDataStore
   {
      string IXmlDataStore.Load()
      {
         return MobilePluginConfig.StoredDevices.InnerText;
      }

      public void Save(string data)
      {
         MobilePluginConfig.StoredDevices = new XmlNode("data").CreateCData(data);
      }
   }
}
