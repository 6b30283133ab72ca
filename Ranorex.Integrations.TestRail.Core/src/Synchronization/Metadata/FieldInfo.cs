/*
 * Couples a TestRail custom field with a fallback value that is used when the field has no value
 * of its own.
 */
using System;
using Newtonsoft.Json;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    internal sealed class FieldInfo
    {
        /// <summary>
        /// With Auto type handling, a $type entry is written when the runtime type differs from the
        /// declared one, so subclasses are rebuilt on load.
        /// </summary>
        [JsonProperty(TypeNameHandling = TypeNameHandling.Auto)]
        public TestRailCustomField Field { get; set; }

        public Object Default { get; set; }
    }
}
