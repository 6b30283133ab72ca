/*
 * Describes an endpoint's identity, display data, URL, ports, tags, data dictionaries and control
 * flags. Through ISemanticData it can be copied, made mutable or turned into
 * SerializableEndpointInfo. Through ISearchable it answers Match.
 */
using Ranorex.Common.Types;
using Ranorex.Core.Remote.Infra;
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Remote
{
    internal interface IEndpointInfo : ISemanticData<IEndpointInfo, MutableEndpointInfo, SerializableEndpointInfo>, IEquatable<IEndpointInfo>, ISearchable
    {
        Dictionary<Readable, String> CoreData { get; }
        EndpointControlFlags ControlFlags { get; }
        String Description { get; }
        Name DisplayName { get; }
        Guid Id { get; }
        Dictionary<Readable, String> MetaData { get; }
        Dictionary<Readable, String> PluginData { get; }
        HashSet<Readable> Tags { get; }
        String Url { get; }
        int DiscoveryPort { get; }
        int Port { get; }

        void UpdateEndpointNameAndAddress(string newName, string newUrl);
        void UpdatePorts(int discoveryPort, int devicePort);
    }
}
