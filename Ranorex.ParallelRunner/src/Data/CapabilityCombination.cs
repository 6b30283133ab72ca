/*
 * Represents one concrete capability set as a name-to-value dictionary. Constructors build it
 * empty, from a single pair, as a copy, or as the union of two sets. Browser, Platform and Version
 * read the three main keys as optionals. ToString prints those three first, in a fixed order, and
 * then the remaining entries.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;

namespace Ranorex.Tools.Data;

internal sealed class CapabilityCombination : Dictionary<Name, Name>
{
    /// <summary>
    /// ToString prints these keys in its own prefix, so they are left out of its generic list.
    /// </summary>
    private static readonly Name[] MainCapabilites = { CapabilityKeys.BrowserKey, CapabilityKeys.PlatformKey, CapabilityKeys.VersionKey };

    public CapabilityCombination()
    {
    }

    public CapabilityCombination(KeyValuePair<Name, Name> entry)
        : base(EntryToDictionary(entry))
    {
    }

    public CapabilityCombination(CapabilityCombination combination)
        : base(combination)
    {
    }

    public CapabilityCombination(IDictionary<Name, Name> dictionary)
        : base(dictionary)
    {
    }

    /// <summary>
    /// The union fails inside Merge if both sets share a key, so the two inputs must have disjoint
    /// keys.
    /// </summary>
    public CapabilityCombination(CapabilityCombination first,
                                 CapabilityCombination second)
        : base(Merge(first, second))
    {
    }

    public Opt<Name> Browser
    {
        get
        {
            // A missing key yields None instead of throwing.
            return TryGetValue(CapabilityKeys.BrowserKey, out var value) ? value.ToOpt() : Opt<Name>.None;
        }
    }

    public Opt<Name> Platform
    {
        get
        {
            return TryGetValue(CapabilityKeys.PlatformKey, out var value) ? value.ToOpt() : Opt<Name>.None;
        }
    }

    public Opt<Name> Version
    {
        get
        {
            return TryGetValue(CapabilityKeys.VersionKey, out var value) ? value.ToOpt() : Opt<Name>.None;
        }
    }

    public override string ToString()
    {
        // Non-main entries keep dictionary enumeration order. The browser key is printed with the
        // label "browser" rather than its key name, e.g. "browser=chrome, platform=linux,
        // version=90" followed by any others.
        var results = this.Where(e => !MainCapabilites.Any(c => c == e.Key))
                .Select(c => string.Format("{0}={1}", c.Key, c.Value))
                .ToList();
        var builder = new List<string>();
        if (Browser.HasValue)
        {
            builder.Add("browser=" + Browser.Value.Value);
        }
        if (Platform.HasValue)
        {
            builder.Add("platform=" + Platform.Value.Value);
        }
        if (Version.HasValue)
        {
            builder.Add("version=" + Version.Value.Value);
        }

        builder.AddRange(results);

        return string.Join(", ", builder);
    }

    private static IDictionary<Name, Name> Merge(CapabilityCombination first,
                                                 CapabilityCombination second)
    {
        // Flattens the pairs of first and then second. ToDictionary throws ArgumentException on a
        // repeated key instead of overwriting it.
        return (from dict in new[] { first, second }
                from pair in dict
                select pair).ToDictionary(pair => pair.Key, pair => pair.Value);
    }

    private static IDictionary<Name, Name> EntryToDictionary(KeyValuePair<Name, Name> entry)
    {
        return new Dictionary<Name, Name> { { entry.Key, entry.Value } };
    }
}
