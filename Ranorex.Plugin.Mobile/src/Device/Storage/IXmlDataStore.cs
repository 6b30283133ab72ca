/*
 * Contract for loading and saving one XML data string.
 */
namespace Ranorex.Plugin.Mobile.Device.Storage
{
   internal interface IXmlDataStore
   {
      string Load();
      void Save(string data);
   }
}
