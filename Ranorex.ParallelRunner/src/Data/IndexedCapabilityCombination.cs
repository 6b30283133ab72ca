/*
 * Pairs a CapabilityCombination with a zero-based position and exposes its browser, platform and
 * version options, plus a one-based display name. ToJson writes the wrapped combination's entries
 * as a JSON object, and ToString passes straight through to the wrapped combination.
 */
using System.Linq;
using Newtonsoft.Json;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Data
{
    internal sealed class IndexedCapabilityCombination
    {
        private readonly int               index;
        private readonly CapabilityCombination inner;

        public IndexedCapabilityCombination( int                   index,
                                             CapabilityCombination inner )
        {
            this.index = index;
            this.inner = inner.CheckNotNull( nameof(inner) );
        }

        public int Index => this.index;

        /// <summary>
        /// One-based text form of the index; index 0 gives "1".
        /// </summary>
        public string Name => $"{this.Index + 1}";

        public Opt<Name> Browser => this.inner.Browser;
        public Opt<Name> Platform => this.inner.Platform;
        public Opt<Name> Version => this.inner.Version;

        public string ToJson()
        {
            // Each entry's key and value are unwrapped to their string Value, so the JSON is a
            // flat object of strings. ToDictionary throws if two entries unwrap to the same key.
            return JsonConvert.SerializeObject( this.inner.ToDictionary( k => k.Key.Value,
                                                                         v => v.Value.Value ) );
        }

        public override string ToString()
        {
            return this.inner.ToString();
        }
    }
}
