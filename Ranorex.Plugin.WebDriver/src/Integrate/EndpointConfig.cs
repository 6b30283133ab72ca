/*
 * Holds a named endpoint configuration whose capabilities are kept as a raw JSON string, and turns
 * that string into a nested dictionary or a readable text block. Each property setter goes through
 * SetProperty, so a change raises a notification. GetAsDictionary parses Json with a converter
 * that makes every JSON object level a Dictionary<string, object>. GetAsReadableString builds on
 * GetAsDictionary to produce its output.
 */
using Ranorex.Common;
using Ranorex.Common.Validation;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NLog;
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Integrate
{
    internal sealed class EndpointConfig : NotifyPropertyChanged
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Only name starts as an empty string; json and description start as null, and
        /// GetAsDictionary treats a null Json like a blank one.
        /// </summary>
        private string name = string.Empty;

        private string json;

        private string description;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                SetProperty( ref name, value, "Name" );
            }
        }

        public string Json
        {
            get
            {
                return json;
            }
            set
            {
                SetProperty( ref json, value, "Json" );
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                SetProperty( ref description, value, "Description" );
            }
        }

        /// <summary>
        /// Null, blank or unparsable JSON all yield an empty dictionary. A parse failure is logged
        /// rather than thrown, so callers do not see a JsonException.
        /// </summary>
        public Dictionary<string, object> GetAsDictionary()
        {
            try
            {
                if ( string.IsNullOrWhiteSpace( Json ) )
                    return new Dictionary<string, object>();

                return JsonConvert.DeserializeObject<Dictionary<string, object>>( Json, new DeserDeepDictConverter() );
            }
            catch ( JsonException ex )
            {
                logger.Error( "GetAsDictionary", ex );
                return new Dictionary<string, object>();
            }
        }

        public string GetAsReadableString()
        {
            var nl = Environment.NewLine;
            // The text is re-serialized from the parsed dictionary, so invalid JSON shows as "{}"
            // and valid JSON is reindented. Example: Name "Chrome", Description "local" and Json
            // {"a":1} give "Chrome", "local" and an indented {"a": 1} on separate lines.
            var capabilitiesStr = JsonConvert.SerializeObject( GetAsDictionary(), Formatting.Indented );
            return $"{Name}{nl}{Description}{nl}{capabilitiesStr}";
        }

        /// <summary>
        /// Without this converter, nested objects would come back as JObject values. With it, every
        /// object level becomes a Dictionary&lt;string, object&gt;, created by Create.
        /// </summary>
        private sealed class DeserDeepDictConverter : CustomCreationConverter<IDictionary<string, object>>
        {
            public override IDictionary<string, object> Create( Type objectType )
            {
                return new Dictionary<string, object>();
            }

            /// <summary>
            /// Claiming plain object as well routes every value declared as object through
            /// ReadJson, including dictionary values and list elements.
            /// </summary>
            public override bool CanConvert( Type objectType )
            {
                return objectType == typeof( object ) || base.CanConvert( objectType );
            }

            /// <summary>
            /// Arrays are read as List&lt;object&gt;. Because this converter is registered with the
            /// serializer, objects inside an array are also turned into dictionaries.
            /// </summary>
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
