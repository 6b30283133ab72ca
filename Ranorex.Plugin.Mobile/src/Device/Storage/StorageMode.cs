/*
 * Whether an added endpoint is kept persistently or only temporarily.
 */
namespace Ranorex.Plugin.Mobile.Device.Storage
{
   internal enum StorageMode
   {
      Persistant,
      Temporary
   }
}
