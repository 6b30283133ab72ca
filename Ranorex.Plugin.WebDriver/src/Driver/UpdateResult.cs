/*
 * Parses a fetched DOM string into a fetch status plus the JSON text after its prefix.
 */
using System;

namespace Ranorex.Plugin.Driver
{
    internal sealed class UpdateResult
    {
        private const string status = "status";
        private const string dom = "dom";

        public DomFetchResult Status { get; private set; }
        public string JsonDom { get; private set; }

        internal static UpdateResult FromStatusPrefixedJsonString(string data)
        {
            // Null or "INVALID" in any letter case gives Invalid with JsonDom left null.
            if (data == null || data.Equals("INVALID", StringComparison.OrdinalIgnoreCase))
            {
                return new UpdateResult { Status = DomFetchResult.Invalid };
            }
            // Prefixes match ignoring case. For example, "new+{\"a\":1}" gives New with JsonDom
            // "{\"a\":1}".
            if (data.StartsWith("NEW+", StringComparison.OrdinalIgnoreCase))
            {
                return new UpdateResult { Status = DomFetchResult.New, JsonDom = data.Substring("NEW+".Length) };
            }
            if (data.StartsWith("VALID+", StringComparison.OrdinalIgnoreCase))
            {
                return new UpdateResult { Status = DomFetchResult.Valid, JsonDom = data.Substring("VALID+".Length) };
            }
            // Any other input, such as bare "VALID" without the plus sign, also gives Invalid.
            return new UpdateResult { Status = DomFetchResult.Invalid };
        }
    }
}
