/*
 * Keeps endpoint infos grouped by EndpointGroup and persists them through an IObjectStore as a
 * string-keyed dictionary of serializable infos. Get, Add and Remove go through
 * RunEndpointOperation, which reloads the whole dictionary from the store, runs the lambda on it
 * and, for modifications, writes it back. GetAll reads the dictionary as it was after the last
 * load, without reloading. Update finds the group in that same dictionary, then reloads and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ranorex.Common.Extensions;
using Ranorex.Core.Remote.Store;

namespace Ranorex.Core.Remote.Service
{
    /// <summary>
    /// EndpointStore implementation using a json object store.
    /// </summary>
    sealed class EndpointStore : IEndpointInfoStore
    {
        readonly IObjectStore store;

        /// <summary>
        /// Replaced wholesale on every Load; sets built by ToSemantic compare entries by Id through
        /// IdComparer.
        /// </summary>
        Dictionary<EndpointGroup, HashSet<IEndpointInfo>> endpoints = new Dictionary<EndpointGroup, HashSet<IEndpointInfo>>();

        public EndpointStore(IObjectStore store)
        {
            this.store = store;
        }

        public IEnumerable<IEndpointInfo> Get(EndpointGroup group)
        {
            IEnumerable<IEndpointInfo> result = new List<IEndpointInfo>();

            // The lambda assigns the result because operations accept only an Action; the set
            // returned is the live one from the freshly loaded dictionary.
            RunEndpointQueryOperation(m => result = GetOrEmpty(group, m));
            return result;
        }

        public void Add(EndpointGroup group, IEndpointInfo info)
        {
            RunEndpointModificationOperation(m => m.GetOrAdd(group, new HashSet<IEndpointInfo>()).Add(info));
        }

        public void Remove(IEndpointInfo info)
        {
            RunEndpointModificationOperation(m =>
            {
                foreach (var s in m.Values)
                {
                    // Matches by Id in every group, so an info is dropped wherever it sits; an
                    // unknown Id changes nothing but still triggers a save.
                    s.RemoveWhere(e => e.Id == info.Id);
                }
            });
        }

        /// <summary>
        /// Replaces the endpoint info within the group that already holds it.
        /// </summary>
        public void Update(IEndpointInfo info)
        {
            try
            {
                // Single throws when the Id is in no group or in more than one; the catch below
                // reports that in a message box.
                var group =
                    endpoints.Keys.Where(k => endpoints[k].Select(e => e.Id).Contains(info.Id)).Single();
                RunEndpointModificationOperation(m =>
                {
                    var group_ = m[@group];
                    // Removing first matters because in an Id-compared set, adding an equal-Id
                    // info would leave the old entry in place.
                    group_.RemoveWhere(e => e.Id == info.Id);
                    group_.Add(info);
                });
            }
            catch (Exception e)
            {
                MessageBox.Show(Application.Current.MainWindow, $"Failed to save endpoint info for endpoint {info.Id}." + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public IDictionary<EndpointGroup, IEnumerable<IEndpointInfo>> GetAll()
        {
            return endpoints.ToDictionary(kv => kv.Key, kv => kv.Value.AsEnumerable());
        }

        internal void Load()
        {
            endpoints = ToSemantic(store.Load(new Dictionary<string, HashSet<SerializableEndpointInfo>>()));
        }

        static HashSet<IEndpointInfo> GetOrEmpty(EndpointGroup group, Dictionary<EndpointGroup, HashSet<IEndpointInfo>> m)
        {
            return m.ContainsKey(group) ? m[group] : new HashSet<IEndpointInfo>(new IdComparer());
        }

        static Dictionary<string, HashSet<SerializableEndpointInfo>> ToSerializeable(Dictionary<EndpointGroup, HashSet<IEndpointInfo>> endpoints)
        {
            // Only the group's Value string is kept as the key; ToSemantic wraps it back into a
            // new EndpointGroup.
            return endpoints.ToDictionary(kv => kv.Key.Value,
                kv => new HashSet<SerializableEndpointInfo>(kv.Value.Select(e => e.ToSerializable()), new IdComparer()));
        }

        static Dictionary<EndpointGroup, HashSet<IEndpointInfo>> ToSemantic(Dictionary<string, HashSet<SerializableEndpointInfo>> serializeable)
        {
            return serializeable.ToDictionary(
                kv => new EndpointGroup() { Value = kv.Key },
                kv => new HashSet<IEndpointInfo>((kv.Value.Select(e => e.ToSemantic())), new IdComparer()));
        }

        void RunEndpointModificationOperation(Action<Dictionary<EndpointGroup, HashSet<IEndpointInfo>>> exec)
        {
            RunEndpointOperation(exec, true);
        }

        void RunEndpointQueryOperation(Action<Dictionary<EndpointGroup, HashSet<IEndpointInfo>>> exec)
        {
            RunEndpointOperation(exec, false);
        }

        void RunEndpointOperation(Action<Dictionary<EndpointGroup, HashSet<IEndpointInfo>>> exec, bool save = true)
        {
            // Reloading first means the lambda sees the stored state, not older in-memory data.
            // For example, Add("A", x) loads, gets or creates set A, adds x, then saves
            // everything.
            Load();
            exec(endpoints);
            if (save) Save();
        }

        void Save()
        {
            store.Save(ToSerializeable(endpoints));
        }
    }
}
