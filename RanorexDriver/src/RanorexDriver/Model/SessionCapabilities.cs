/*
 * Holds parsed session capabilities. Recognized keys bind to properties through their JSON names,
 * and every other key lands in AdditionalData. IsKnownCapability and SetCapabilityValue expose the
 * same recognized names as strings, so a caller can route each raw capability by name. An
 * alwaysMatch section parses into a nested instance of this same type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace RanorexDriver.Model
{
    /// <summary>
    ///     https://www.w3.org/TR/webdriver1/#capabilities
    ///     May be present in WebDriverSession.Capabilities as AlwaysMatch section
    ///     or as array item of FirstMatch section. 
    ///     AdditionalData may store any unrecognized caps
    ///     (could be user's extensions)
    /// </summary>
    public class SessionCapabilities
    {
        /// <summary>
        /// These constants must match the JsonProperty names below; otherwise deserialization and
        /// the by-name methods would treat the same key differently.
        /// </summary>
        private const string AlwaysMatchCap = "alwaysMatch";
        private const string BrowserNameCap = "browserName";
        private const string AppToRunCap = "rx:app";
        private const string ArgumentsCap = "rx:args";
        private const string WhitelistCap = "rx:whitelist";
        private const string TokenCap = "rx:token";
        private const string ForceSessionCreateCap = "rx:force";

        [JsonProperty("alwaysMatch")]
        public SessionCapabilities AlwaysMatch { get; set; }

        [JsonProperty("browserName")]
        public string BrowserName { get; set; }

        [JsonProperty("rx:app")]
        public string App { get; set; }

        [JsonProperty("rx:args")]
        public string Args { get; set; }

        [JsonProperty("rx:whitelist")]
        public string[] Whitelist { get; set; }

        [JsonProperty("rx:token")]
        public string Token { get; set; }

        /// <summary>
        /// Stays false when the key is absent.
        /// </summary>
        [JsonProperty("rx:force")]
        public bool ForceCreate { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> AdditionalData { get; set; }

        /// <summary>
        /// Returns true for exactly the seven names that SetCapabilityValue handles: "rx:token"
        /// gives true, "platformName" gives false.
        /// </summary>
        public bool IsKnownCapability(string capabilityName)
        {
            switch (capabilityName)
            {
                case AlwaysMatchCap:
                case BrowserNameCap:
                case AppToRunCap:
                case ArgumentsCap:
                case WhitelistCap:
                case TokenCap:
                case ForceSessionCreateCap:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Converts the raw token to the property's type, and ToObject throws if the token cannot
        /// convert. An unrecognized name is ignored without error. For example, "rx:whitelist" with
        /// ["a","b"] sets Whitelist to a two-element array.
        /// </summary>
        public void SetCapabilityValue(string capabilityName, JToken capabilityValue)
        {
            switch (capabilityName)
            {
                case AlwaysMatchCap:
                    // Recurses into this type, so the nested section can hold extension data of
                    // its own.
                    AlwaysMatch = capabilityValue.ToObject<SessionCapabilities>();
                    break;

                case BrowserNameCap:
                    BrowserName = capabilityValue.ToObject<string>();
                    break;

                case AppToRunCap:
                    App = capabilityValue.ToObject<string>();
                    break;

                case ArgumentsCap:
                    Args = capabilityValue.ToObject<string>();
                    break;

                case WhitelistCap:
                    Whitelist = capabilityValue.ToObject<string[]>();
                    break;

                case TokenCap:
                    Token = capabilityValue.ToObject<string>();
                    break;

                case ForceSessionCreateCap:
                    ForceCreate = capabilityValue.ToObject<bool>();
                    break;
            }
        }
    }
}
