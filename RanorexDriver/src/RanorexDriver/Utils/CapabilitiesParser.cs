/*
 * Turns a session-creation request into one SessionCapabilities object by checking its possible
 * sources in a fixed order and returning the first that fits. Sources that carry a BrowserName
 * come first: legacy DesiredCapabilities, then Capabilities itself, then its AlwaysMatch section.
 * Failing those, loose top-level request data is read, and last the first firstMatch entry. A null
 * request is rejected with a SessionNotCreated error.
 */
using Newtonsoft.Json.Linq;
using RanorexDriver.Model;
using RanorexDriver.Server;
using System;
using System.Linq;

namespace RanorexDriver.Utils
{
    /// <summary>
    /// This class is responsible for parsing session capabilities.
    /// </summary>
    public static class CapabilitiesParser
    {
        /// <summary>
        /// Tries to get session capabilities either from JsonCapabilities or legacy DesiredCapabilities.
        /// </summary>
        /// <param name="capabilititesToParse">Capabilities packed in a <see cref="SessionCreateRequest"/> object.</param>
        /// <returns>A <see cref="SessionCapabilities"/> object if capabilities could be parsed into it.</returns>
        /// <exception cref="Exception"/>
        public static SessionCapabilities TryGetCapabilities(SessionCreateRequest capabilititesToParse)
        {
            if (capabilititesToParse is null)
            {
                throw new WebDriverServerException(WebDriverError.SessionNotCreated,
                    "Provide session capabilities as described in WebDriver specification.", "");
            }

            // A section counts only if it names a browser, so a present but browser-less section
            // falls through to the next source.
            if (capabilititesToParse.DesiredCapabilities is not null
                && capabilititesToParse.DesiredCapabilities.BrowserName is not null)
            {
                return capabilititesToParse.DesiredCapabilities;
            }
            
            if (capabilititesToParse.Capabilities is not null
                && capabilititesToParse.Capabilities.BrowserName is not null)
            {
                return capabilititesToParse.Capabilities;
            }

            if (capabilititesToParse.Capabilities?.AlwaysMatch is not null
                && capabilititesToParse.Capabilities.AlwaysMatch.BrowserName is not null)
            {
                return capabilititesToParse.Capabilities.AlwaysMatch;
            }

            if (capabilititesToParse.AdditionalData is not null)
            {
                var result = new SessionCapabilities();
                // With several top-level entries, each key is treated as a capability name and
                // unknown keys are dropped.
                if (capabilititesToParse.AdditionalData.Count > 1)
                {
                    foreach (var parameter in capabilititesToParse.AdditionalData)
                    {
                        if (result.IsKnownCapability(parameter.Key))
                        {
                            result.SetCapabilityValue(parameter.Key, parameter.Value);
                        }
                    }
                    return result;
                }
                else
                {
                    // With a single top-level entry, its value is taken as a whole capabilities
                    // object and deserialized.
                    return capabilititesToParse
                        .AdditionalData
                        .FirstOrDefault()
                        .Value
                        .ToObject<SessionCapabilities>();
                }
            }

            // If Capabilities is null, the null-conditional ends the chain and null is returned.
            return capabilititesToParse
                .Capabilities?
                .AdditionalData["firstMatch"]
                .Children()
                .FirstOrDefault()
                .ToObject<SessionCapabilities>();
        }
    }
}
