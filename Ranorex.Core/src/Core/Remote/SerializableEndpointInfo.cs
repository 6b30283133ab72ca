/*
 * Holds an endpoint's info in plain string-keyed form for serialization. ToSemantic turns it into
 * MutableEndpointInfo, wrapping each key, tag and the display name back into Readable and Name
 * values.
 */
using Ranorex.Common.Types;
using Ranorex.Core.Remote.Infra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Core.Remote
{
    /// <summary>
    /// Every property except Tags is named in the required-member list.
    /// </summary>
    [WeaklyTypedObject]
    [RequiredMember(
        nameof(Id),
        nameof(ControlFlags),
        nameof(CoreData),
        nameof(PluginData),
        nameof(MetaData),
        nameof(Description),
        nameof(DisplayName),
        nameof(Url),
        nameof(DiscoveryPort),
        nameof(Port))]
    class SerializableEndpointInfo : ISerializable<MutableEndpointInfo>
    {
        /// <summary>
        /// Defaults both ports to 31000 and starts with empty maps, tags and description, so an
        /// instance that gets only some members set keeps these values for the rest.
        /// </summary>
        public SerializableEndpointInfo()
        {
            CoreData = new Dictionary<string, string>();
            MetaData = new Dictionary<string, string>();
            PluginData = new Dictionary<string, string>();
            Tags = new HashSet<string>();
            Description = "";
            DiscoveryPort = 31000;
            Port = 31000;
        }
        
        public Guid Id { get; set; }

        public EndpointControlFlags ControlFlags { get; set; }
        
        public Dictionary<string, string> CoreData { get; set; }

        public Dictionary<string, string> PluginData { get; set; }

        public Dictionary<string, string> MetaData { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; set; }

        public string Url { get; set; }

        public int DiscoveryPort { get; set; }

        public int Port { get; set; }

        public HashSet<string> Tags { get; set; }
        
        /// <summary>
        /// Builds new collections from the string ones, so later edits to the returned object do
        /// not reach this one.
        /// </summary>
        public MutableEndpointInfo ToSemantic()
        {
            return new MutableEndpointInfo
            {
                Id = Id,
                ControlFlags = ControlFlags,
                Description = Description,
                DisplayName = new Name(DisplayName),
                Url = Url,
                DiscoveryPort = DiscoveryPort,
                Port = Port,
                CoreData = CoreData.ToDictionary(t => new Readable(t.Key), t => t.Value),
                MetaData = MetaData.ToDictionary(t => new Readable(t.Key), t => t.Value),
                PluginData = PluginData.ToDictionary(t => new Readable(t.Key), t => t.Value),
                Tags = new HashSet<Readable>(Tags.Select(t => new Readable(t)))
            };
        }
    }
}
