/*
 * Reads and writes endpoint configurations kept as strings in an endpoint's PluginData under three
 * keys. GetEndpointConfigs merges the legacy capabilities JSON, wrapped as a config named
 * "DefaultConfig", with the JSON list stored under "Configurations". SetEndpointConfigs writes the
 * list back, removes the legacy entry, and sets or clears the default name. It then pushes the
 * change through RemotePluginService. SetAdditionalCapabilities writes only the legacy key.
 */
using System;
using System.Collections.Generic;

using Ranorex.Plugin.Driver;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ranorex.Plugin.Integrate
{
    internal static class EndpointInfoExtensions
    {
        /// <summary>
        /// These are the PluginData keys. CapabilitiesKey holds the legacy single JSON, ConfigsKey
        /// holds a serialized EndpointConfig list, and DefaultConfigKey holds the name of the
        /// chosen config.
        /// </summary>
        private static readonly Readable CapabilitiesKey = new Readable( "capabilities" );
        private static readonly Readable ConfigsKey = new Readable( "Configurations" );
        private static readonly Readable DefaultConfigKey = new Readable( "DefaultConfiguration" );

        /// <summary>
        /// The legacy entry is added first, so when both keys exist the result lists
        /// "DefaultConfig" before the stored configs. A malformed Configurations string makes
        /// DeserializeObject throw here.
        /// </summary>
        public static IEnumerable<EndpointConfig> GetEndpointConfigs( this IEndpointInfo info )
        {
            var configs = new List<EndpointConfig>();

            void AddLegacyConfig()
            {
                var jsoncString = GetAdditionalCapabilitiesJson( info );
                // Blank or whitespace-only legacy JSON is skipped, so an endpoint whose
                // capabilities value is empty contributes no legacy config.
                if ( !string.IsNullOrWhiteSpace( jsoncString ) )
                {
                    configs.Add( new EndpointConfig { Name = "DefaultConfig", Description = "", Json = jsoncString } );
                }
            }

            // add legacy config if any
            AddLegacyConfig();

            if ( info.PluginData.TryGetValue( ConfigsKey, out string configsAsString ) )
            {
                configs.AddRange( JsonConvert.DeserializeObject<List<EndpointConfig>>( configsAsString ) );
            }

            return configs;
        }

        /// <summary>
        /// Returns an empty Opt when no default name is stored. Otherwise the stored string is
        /// wrapped in a CIName unchanged.
        /// </summary>
        public static Opt<CIName> GetDefaultConfiguration( this IEndpointInfo info )
        {
            if ( info.PluginData.TryGetValue( DefaultConfigKey, out string defaultConfigName ) )
            {
                return new Opt<CIName>( new CIName( defaultConfigName ) );
            }
            else
            {
                return new Opt<CIName>();
            }
        }

        public static void SetEndpointConfigs( this IEndpointInfo info, Opt<CIName> defaultConfig, IEnumerable<EndpointConfig> configs )
        {
            // The check runs before serializing, so a null collection is rejected instead of being
            // stored.
            configs.CheckNotNull( "configs" );

            var asString = JsonConvert.SerializeObject( configs );
            info.PluginData[ConfigsKey] = asString;

            // remove associated legacy capabilities if any
            info.PluginData.Remove( CapabilitiesKey );
            if ( defaultConfig.HasValue )
            {
                // Value.Value unwraps the Opt and then the CIName to the plain string that
                // GetDefaultConfiguration later reads back.
                info.PluginData[DefaultConfigKey] = defaultConfig.Value.Value;
            }
            else
            {
                info.PluginData.Remove( DefaultConfigKey );
            }

            // Update runs only after every PluginData edit, so the service receives the final
            // state: new list, no legacy key, and the default set or cleared.
            RemotePluginService.Instance.Update( info );
        }

        /// <summary>
        /// This writes the legacy capabilities string only. Unlike SetEndpointConfigs, it does not
        /// call RemotePluginService.Update. An empty string passes the null check and is later
        /// skipped by GetEndpointConfigs.
        /// </summary>
        public static void SetAdditionalCapabilities( this IEndpointInfo info, CIName defaultConfig, string capabilitiesJson )
        {
            info.CheckNotNull( "info" );
            capabilitiesJson.CheckNotNull( "capabilitiesJson" );

            info.PluginData[CapabilitiesKey] = capabilitiesJson;
        }

        private static string GetAdditionalCapabilitiesJson( this IEndpointInfo info )
        {
            if ( info.PluginData.TryGetValue( CapabilitiesKey, out string capabilitiesJson ) )
            {
                return capabilitiesJson;
            }
            else
            {
                return string.Empty;
            }
        }

        private static Dictionary<string, object> GetAdditionalCapabilities( this IEndpointInfo info )
        {
            var capabilitiesJson = GetAdditionalCapabilitiesJson( info );
            if ( string.IsNullOrWhiteSpace( capabilitiesJson ) )
                return new Dictionary<string, object>();

            return JsonConvert.DeserializeObject<Dictionary<string, object>>( capabilitiesJson, new DeserDeepDictConverter() );
        }

        /// <summary>
        /// Works the same way as the converter in EndpointConfig: nested objects become
        /// Dictionary&lt;string, object&gt;, arrays become List&lt;object&gt;, and scalars use
        /// default handling.
        /// </summary>
        private sealed class DeserDeepDictConverter : CustomCreationConverter<IDictionary<string, object>>
        {
            public override IDictionary<string, object> Create( Type objectType )
            {
                return new Dictionary<string, object>();
            }

            public override bool CanConvert( Type objectType )
            {
                return objectType == typeof( object ) || base.CanConvert( objectType );
            }

            public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
            {
                // if the next token is not an object
                // then fall back on standard deserializer (strings, numbers etc.)
                if ( reader.TokenType == JsonToken.StartArray )
                    return serializer.Deserialize<List<object>>( reader );

                if ( reader.TokenType != JsonToken.StartObject )
                {
                    return serializer.Deserialize( reader );
                }

                // if it's an object, then read as dictionary
                // which will populate child items with this method in turn
                return base.ReadJson( reader, objectType, existingValue, serializer );
            }
        }
    }

}
