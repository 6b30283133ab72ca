/*
 * Contract for endpoint records that can be added with a storage mode, updated, removed, saved and
 * loaded.
 */
using System.Collections.Generic;
using Ranorex.Plugin.Mobile.Discovery;

namespace Ranorex.Plugin.Mobile.Device.Storage
{
   internal interface IDeviceStore
   {
      IEnumerable<EndpointInformation> Endpoints { get; }
      void Update(EndpointInformation endpoint);
      void Remove(EndpointInformation endpoint);
      void Add(EndpointInformation endpoint, StorageMode mode);
      void Save();
      void Load();
   }
}
