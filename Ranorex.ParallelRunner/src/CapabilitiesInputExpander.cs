/*
 * Converts parsed column inputs into desired capabilities by splitting their cells into lists of
 * values. Platform and additional capabilities go through the comma-separated parser, and version
 * goes through its own parser. An absent platform or version becomes null, not an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;
using Ranorex.Tools.Data;

namespace Ranorex.Tools
{
    internal static class CapabilitiesInputExpander
    {
        public static IEnumerable<DesiredCapabilities> Expand(this IEnumerable<CapabilitiesInput> input)
        {
            input.CheckNotNull(nameof(input));
            // ToList does the expansion immediately, so parser errors surface when Expand is
            // called rather than later during enumeration.
            return input.Select(Expand).ToList();
        }

        private static DesiredCapabilities Expand(CapabilitiesInput input)
        {
            return new DesiredCapabilities(
                input.Browser,
                input.Platform.HasValue ? CommaSeparatedValueParser.Parse(input.Platform.Value) : null,
                input.Version.HasValue ? VersionInputParser.Parse(input.Version.Value) : null,
                ExpandAdditionalCapabilities(input.AdditionalCapabilities));
        }

        private static IEnumerable<KeyValuePair<Common.Types.Name, Common.Types.Name>> ExpandAdditionalCapabilities(
            IDictionary<Common.Types.Name, Common.Types.Name> capabilititesDict)
        {
            var expandedCapabilities = new List<KeyValuePair<Common.Types.Name, Common.Types.Name>>();

            foreach (var entry in capabilititesDict)
            {
                // Each value the parser returns for one cell becomes its own pair with the same
                // key, so a cell yielding two values gives two pairs for that capability name.
                var expandedCapability = CommaSeparatedValueParser
                                        .Parse(entry.Value)
                                        .Select(v => new KeyValuePair<Common.Types.Name, Common.Types.Name>(entry.Key, v));
                expandedCapabilities.AddRange(expandedCapability);
            }

            return expandedCapabilities;
        }
    }
}
