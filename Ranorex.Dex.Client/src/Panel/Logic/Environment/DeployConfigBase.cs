/*
 * Holds the client's deployment settings and moves them to and from JSON, while the subclass
 * decides where that JSON is stored. Save converts the live values into the private plain shape,
 * serializes it, passes the text to SaveJson and then notifies observers with
 * ConfigChange.Default. Load does the reverse through LoadJson, deserialization and FromPlain.
 * Either direction logs and swallows any exception, and in that case observers get no
 * notification. Until a Load succeeds, the property initializers are the effective values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using NLog;

using Ranorex.Common;
using Ranorex.Common.Data;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components;
using Ranorex.Dex.Infrastructure;

namespace Ranorex.Dex.Client.Panel.Logic.Environment
{
    public abstract class DeployConfigBase : Observable<ConfigChange>, IRemotePanelConfig
    {
        /// <summary>
        /// This backing list is replaced wholesale by FromPlain, so a list reference obtained
        /// before a Load no longer reflects the configuration afterwards.
        /// </summary>
        private List<NetworkEndpointInfo> configuredAgents = new List<NetworkEndpointInfo>();
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This returns the live backing list rather than a copy, so callers can add or remove
        /// agents directly and the next Save persists those edits.
        /// </summary>
        public IList<NetworkEndpointInfo> ConfiguredAgents
        {
            get { return configuredAgents; }
        }

        /// <summary>
        /// Defaults to 10 seconds until a loaded config overrides it.
        /// </summary>
        public TimeSpan DiscoveryTimeout { get; private set; } = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Port for API requests
        /// </summary>
        public Port ApiPort { get; private set; } = NetworkConstants.DefaultApiPort;

        /// <summary>
        /// Port for UDP based component discovery.
        /// </summary>
        public Port DiscoveryPort { get; private set; } = NetworkConstants.DefaultDiscoveryPort;

        /// <summary>
        /// Protocol used for all connections.
        /// </summary>
        public string Protocol { get; private set; } = NetworkConstants.Protocol;

        /// <summary>
        /// Defaults to "api/", which AgentDiscovery appends after the host and port when it builds
        /// an agent URI.
        /// </summary>
        public string RemoteBaseAddress { get; private set; } = "api/";

        public UserId.Type UserIdFormat { get; private set; } = UserId.Type.Combined;

        /// <summary>
        /// The subclass decides where the serialized text goes. Any exception it throws is caught
        /// and logged by Save.
        /// </summary>
        protected abstract void SaveJson(string json);

        /// <summary>
        /// Must return text that deserializes into the plain config shape. Any failure here is
        /// caught and logged by Load.
        /// </summary>
        protected abstract string LoadJson();

        public void Save()
        {
            try
            {
                string json = JsonConvert.SerializeObject(ToPlain());
                SaveJson(json);
                // Observers are notified only after SaveJson returns without throwing.
                Notify(ConfigChange.Default);
            }
            catch (Exception ex)
            {
                RanorexLog.Configuration.Error(nameof(DeployConfigBase), ex, "Failed to store deployment config.");
            }
        }

        public void Load()
        {
            try
            {
                var json = LoadJson();
                var plainConfig = JsonConvert.DeserializeObject<PlainRanorexFileDeployConfig>(json);
                FromPlain(plainConfig);
                // Skipped when deserialization or conversion throws, so observers never see a
                // half-applied load announced.
                Notify(ConfigChange.Default);
            }
            catch (Exception ex)
            {
                RanorexLog.Configuration.Error(nameof(DeployConfigBase), ex, "Failed to load deployment config.");
            }
        }

        /// <summary>
        /// Values are assigned one after another, so if a later conversion (ToPort or the enum
        /// parse) throws, the fields already assigned keep their loaded values while the rest keep
        /// their previous ones. The exception then reaches Load's catch.
        /// </summary>
        private void FromPlain(PlainRanorexFileDeployConfig c)
        {
            configuredAgents = c.ConfiguredAgents
                                .Select(p => NetworkEndpointInfo.FromPlain(p))
                                .ToList();
            RemoteBaseAddress = c.BaseAddress;
            // The plain form stores ports as plain ints, and ToPort turns them back into Port
            // values.
            ApiPort = c.ApiPort.ToPort();
            Protocol = c.Protocol;
            DiscoveryPort = c.DiscoveryPort.ToPort();
            DiscoveryTimeout = c.DiscoveryTimeout;
            // The enum is stored by its name (see ToPlain), so a name that does not match a
            // UserId.Type member throws here.
            UserIdFormat = EnumEx.Parse<UserId.Type>(c.UserIdFormat);
        }

        /// <summary>
        /// Mirrors FromPlain field for field, so the two must be changed together to keep a
        /// save/load round trip lossless.
        /// </summary>
        private PlainRanorexFileDeployConfig ToPlain()
        {
            return new PlainRanorexFileDeployConfig
            {
                ConfiguredAgents = ConfiguredAgents.Select(i => i.ToPlain()).ToList(),
                BaseAddress = RemoteBaseAddress,
                ApiPort = ApiPort.Value,
                Protocol = Protocol,
                DiscoveryPort = DiscoveryPort.Value,
                DiscoveryTimeout = DiscoveryTimeout,
                UserIdFormat = UserIdFormat.ToString()
            };
        }

        /// <summary>
        /// Serialization shape of the config: ports become ints and the user id format becomes its
        /// enum name string.
        /// </summary>
        private sealed class PlainRanorexFileDeployConfig
        {
            public TimeSpan DiscoveryTimeout { get; set; }
            /// <summary>
            /// This is a public field rather than a property, which Json.NET still serializes. Its
            /// initializer means JSON without this key yields an empty agent list rather than null.
            /// </summary>
            public List<PlainNetworkEndpointInfo> ConfiguredAgents = new List<PlainNetworkEndpointInfo>();
            public int ApiPort { get; set; }
            public int DiscoveryPort { get; set; }
            public string Protocol { get; set; }
            public string BaseAddress { get; set; }
            public string UserIdFormat { get; set; }
        }
    }
}
