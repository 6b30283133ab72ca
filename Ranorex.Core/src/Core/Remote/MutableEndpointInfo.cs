/*
 * Holds one endpoint's settings as mutable properties with Readable-keyed data maps, compares and
 * hashes them by content, and converts them to the string-keyed SerializableEndpointInfo. Copy and
 * ToMutable build new maps and tag sets, so edits to a copy leave the source untouched. The name,
 * address and port updaters change the fields first and then pass the whole instance to the shared
 * remote plugin service's Update.
 */
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core.Remote.Infra;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Core.Remote
{
    [WeaklyTypedObject]
    internal class MutableEndpointInfo : IEndpointInfo, ISearchable
    {
        /// <summary>
        /// Set from the singleton when the object is built, so every instance reports its changes
        /// to the same service object.
        /// </summary>
        private readonly IRemotePluginService remoteService = RemotePluginService.Instance;

        /// <summary>
        /// Starts with empty maps, an empty tag set and an empty description, so Equals,
        /// GetHashCode and ToSerializable can enumerate them on a new instance; Url stays null
        /// until set.
        /// </summary>
        public MutableEndpointInfo()
        {
            CoreData = new Dictionary<Readable, string>();
            MetaData = new Dictionary<Readable, string>();
            PluginData = new Dictionary<Readable, string>();
            Tags = new HashSet<Readable>();
            Description = "";
        }

        public EndpointControlFlags ControlFlags { get; set; }

        public Dictionary<Readable, string> CoreData { get; set; }

        public string Description { get; set; }

        public Name DisplayName { get; set; }

        public Guid Id { get; set; }

        public Dictionary<Readable, string> MetaData { get; set; }

        public Dictionary<Readable, string> PluginData { get; set; }

        public HashSet<Readable> Tags { get; set; }

        public string Url { get; set; }

        [RequiredValue]
        public int DiscoveryPort { get; set; }

        [RequiredValue]
        public int Port { get; set; }

        /// <summary>
        /// Scalars are assigned directly, while each map and the tag set are rebuilt as new
        /// collections holding the same entries, so adding to or removing from the copy's
        /// collections does not change this instance.
        /// </summary>
        public IEndpointInfo Copy()
        {
            return new MutableEndpointInfo
            {
                Id = Id,
                ControlFlags = ControlFlags,
                Description = Description,
                DisplayName = DisplayName,
                Url = Url,
                CoreData = new Dictionary<Readable, string>(CoreData),
                MetaData = new Dictionary<Readable, string>(MetaData),
                PluginData = new Dictionary<Readable, string>(PluginData),
                Tags = new HashSet<Readable>(Tags),
                DiscoveryPort = DiscoveryPort,
                Port = Port
            };
        }

        /// <summary>
        /// Compares every field including collection contents: the maps through ContentEquals and
        /// the tags through SetEquals, so tag order is ignored; a null argument yields false.
        /// </summary>
        public bool Equals(IEndpointInfo other)
        {
            if (other == null)
            {
                return false;
            }

            return 
                Id == other.Id &&
                Description == other.Description &&
                ControlFlags == other.ControlFlags &&
                DisplayName == other.DisplayName &&
                Url == other.Url &&
                CoreData.ContentEquals(other.CoreData) && 
                MetaData.ContentEquals(other.MetaData) &&
                PluginData.ContentEquals(other.PluginData) &&
                Tags.SetEquals(other.Tags) &&
                DiscoveryPort == other.DiscoveryPort &&
                Port == other.Port;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not an IEndpointInfo becomes null through the as cast and so
            // compares unequal.
            return Equals(obj as IEndpointInfo);  
        }

        /// <summary>
        /// Hashes each collection separately, folds name, URL and both ports into one value, then
        /// nests these with the scalar fields in two levels of HashCode calls.
        /// </summary>
        public override int GetHashCode()
        {
            var coreHashCode = Common.Data.HashHelper.HashCode(CoreData.AsEnumerable());
            var metaHashCode = Common.Data.HashHelper.HashCode(MetaData.AsEnumerable());
            var pluginHashCode = Common.Data.HashHelper.HashCode(PluginData.AsEnumerable());
            var tagsHashCode = Common.Data.HashHelper.HashCode(Tags.AsEnumerable());

            var nameUrlPortsHashCode = Common.Data.HashHelper.HashCode(DisplayName, Url, Port, DiscoveryPort);

            return Common.Data.HashHelper.HashCode(
                Common.Data.HashHelper.HashCode(Id, Description, ControlFlags, nameUrlPortsHashCode, coreHashCode, metaHashCode),
                pluginHashCode,
                tagsHashCode);
        }

        /// <summary>
        /// An empty or whitespace-only filter matches every endpoint; otherwise the text must occur
        /// anywhere in the display name, ignoring case, e.g. "dev" matches "Android Device".
        /// </summary>
        public bool Match(string r)
        {
            if (string.IsNullOrWhiteSpace(r))
            {
                return true;
            }

            return DisplayName.Value.IndexOf(r, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public void UpdateEndpointNameAndAddress(string newName, string newUrl)
        {
            // A null or empty argument keeps the current value, so callers can change just the
            // name or just the URL; the service is notified either way.
            DisplayName = !newName.IsNullOrEmpty() ? newName.ToName() : DisplayName;
            Url = !newUrl.IsNullOrEmpty() ? newUrl : Url;

            this.remoteService.Update(this);
        }

        public void UpdatePorts(int discoveryPort, int devicePort)
        {
            // Both ports are stored exactly as given, with no range check, before the service is
            // notified.
            DiscoveryPort = discoveryPort;
            Port = devicePort;

            this.remoteService.Update(this);
        }

        /// <summary>
        /// Returns a fresh copy rather than this instance, so the caller can edit it without
        /// changing the original.
        /// </summary>
        public MutableEndpointInfo ToMutable()
        {
            return (MutableEndpointInfo)Copy();
        }

        /// <summary>
        /// Unwraps DisplayName and every Readable key and tag to its string value;
        /// SerializableEndpointInfo.ToSemantic wraps them back.
        /// </summary>
        public SerializableEndpointInfo ToSerializable()
        {
            return new SerializableEndpointInfo
            {
                Id = Id,
                Description = Description,
                ControlFlags = ControlFlags,
                DisplayName = DisplayName.Value,
                Url = Url,
                DiscoveryPort = DiscoveryPort,
                Port = Port,
                CoreData = CoreData.ToDictionary(t => t.Key.Value, t => t.Value),
                MetaData = MetaData.ToDictionary(t => t.Key.Value, t => t.Value),
                PluginData = PluginData.ToDictionary(t => t.Key.Value, t => t.Value),
                Tags = new HashSet<string>(Tags.Select(t => t.Value))
            };
        }
    }
}
