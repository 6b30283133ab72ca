/*
 * Builds a display label for a Ranorex item from a table of type-specific prefixes.
 */
using Ranorex.Contracts.Integrations.Studio.Types;

using System.Collections.Generic;

namespace Ranorex.Contracts.Integrations.Extensions
{
    internal static class RxTypeExtensions
    {
        public static string GetStringForRxType<T>(this T item) where T : RxBaseType
        {
            var dictionary = new Dictionary<System.Type, string>() {
                { typeof(RxSmartFolder), "[SMART_DIR] " + item.Name },
                { typeof(RxRecordingModule), "[REC_MOD] " + item.Name },
                { typeof(RxCodeModule), "[CODE_MOD] " + item.Name },
                { typeof(RxModuleGroup), "[MOD_GROUP] " + item.Name },
                { typeof(RxSetup), "[SETUP]" },
                { typeof(RxTeardown), "[TEARDOWN]" }
            };
            // Matches only the exact runtime type, not base types. An RxRecordingModule named
            // Login yields "[REC_MOD] Login". Any unlisted type falls back to its plain name.
            dictionary.TryGetValue(item.GetType(), out var returnValue);

            return returnValue ?? item.Name;
        }
    }
}
