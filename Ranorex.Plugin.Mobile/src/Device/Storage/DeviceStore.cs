/*
 * Keeps endpoint descriptions in two lists, persistent and temporary, and writes only the
 * persistent one as XML through an IXmlDataStore. Load replaces the persistent list from the data
 * store and renames duplicate display names across both lists. Update reloads, copies new values
 * into the entry with the same display name, and saves. Endpoints returns a new combined list with
 * persistent entries first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ranorex.Core.Utils.Xml;
using Ranorex.Plugin.Mobile.Discovery;

namespace Ranorex.Plugin.Mobile.Device.Storage
{
   /// <summary>
   ///    Implementation of a device store that stores the endpoints in default
   ///    app settings of the remoting plugin
   /// </summary>
   class DeviceStore : IDeviceStore
   {
      static readonly Logger logger = LogManager.GetCurrentClassLogger();
      readonly IXmlDataStore store;

      /// <summary>
      /// Both keys are filled at construction, so indexing by either StorageMode never throws
      /// KeyNotFoundException.
      /// </summary>
      protected readonly Dictionary<StorageMode, List<EndpointInformation>> endpoints =
         new Dictionary<StorageMode, List<EndpointInformation>> { { StorageMode.Persistant, new List<EndpointInformation>() },
                                                                  { StorageMode.Temporary, new List<EndpointInformation>() } };

      internal DeviceStore(IXmlDataStore store)
      {
         this.store = store;
      }

      public IEnumerable<EndpointInformation> Endpoints
      {
         get
         {
            var res = new List<EndpointInformation>(endpoints[StorageMode.Persistant]);
            res.AddRange(endpoints[StorageMode.Temporary]);
            return res;
         }
      }

      /// <summary>
      /// Matching is by exact, case-sensitive display name, and an unknown name changes nothing and
      /// skips the save. Because Load runs first, in-memory persistent entries are replaced by the
      /// stored ones before the copy.
      /// </summary>
      public void Update(EndpointInformation endpoint)
      {
         Load();
         EndpointInformation info =
            Endpoints.FirstOrDefault(
               i => i.DisplayName.Equals(endpoint.DisplayName));
         if (info != null)
         {
            info.CopyFrom(endpoint);
            Save();
         }
      }

      public void Remove(EndpointInformation endpoint)
      {
         endpoints[StorageMode.Persistant].Remove(endpoint);
         endpoints[StorageMode.Temporary].Remove(endpoint);
      }

      public void Add(EndpointInformation endpoint, StorageMode mode)
      {
         endpoints[mode].Add(endpoint);
      }

      public virtual void Save()
      {
         string xml = SerializeAllInfos(this.endpoints[StorageMode.Persistant]);
         store.Save(xml);
      }

      /// <summary>
      /// If reading or parsing fails, the persistent list is reset to empty; temporary entries are
      /// kept either way.
      /// </summary>
      public virtual void Load()
      {
         try
         {
            List<EndpointInformation> infos = DeserializeAllInfos(store.Load());
            endpoints[StorageMode.Persistant] = infos;
            EnsureUniqueDeviceName(Endpoints);
         }
         catch (Exception exc)
         {
            logger.Warn(() =>
                           "Failed to load stored devices (this can happen if no devices are configured. In that case this message can be ignored). " +
                           Environment.NewLine + exc);
            endpoints[StorageMode.Persistant] = new List<EndpointInformation>();
         }
      }

      /// <summary>
      /// The first occurrence keeps its name and later ones get a counter suffix, so three entries
      /// named 'Pixel' become 'Pixel', 'Pixel_2' and 'Pixel_3'. Endpoints returns a new list
      /// holding the same objects, so the renames reach the stored entries.
      /// </summary>
      static void EnsureUniqueDeviceName(IEnumerable<EndpointInformation> source)
      {
         var nameToCountMap = new Dictionary<string, int>();
         foreach (var e in source)
         {
            nameToCountMap[e.DisplayName] = 0;
         }
         // ensure each endpoint has a unique name
         foreach (var e in source)
         {
            if (nameToCountMap[e.DisplayName]++ > 0)
               e.DisplayName = string.Format("{0}_{1}", e.DisplayName, nameToCountMap[e.DisplayName]);
         }
      }

      static string SerializeAllInfos(List<EndpointInformation> infos)
      {
         return StringXmlSerializer.Serialize(infos);
      }

      static List<EndpointInformation> DeserializeAllInfos(string serialized)
      {
         return StringXmlSerializer.Deserialize<List<EndpointInformation>>(serialized);
      }
   }
}
