/*
 * Describes a requested browser with candidate platforms, versions and extra capability values,
 * and expands them into every concrete combination. Combine turns each dimension into a list of
 * one-entry combinations and folds the lists together pairwise by cross product. The result count
 * is therefore the product of the non-empty list sizes. Equality compares each list in order, so
 * the same values in a different order are unequal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Data;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Data;

internal sealed class DesiredCapabilities : IEquatable<DesiredCapabilities>
{
    private readonly List<Name> platforms = new List<Name>();
    private readonly List<Name> versions = new List<Name>();
    private readonly List<KeyValuePair<Name, Name>> additionalCapabilities = new List<KeyValuePair<Name, Name>>();

    /// <summary>
    /// A null list counts as empty. The given sequences are copied into the fields, so later
    /// changes to the caller's lists are not seen.
    /// </summary>
    public DesiredCapabilities(BrowserName browser,
                               IEnumerable<Name> platforms = null,
                               IEnumerable<Name> versions = null,
                               IEnumerable<KeyValuePair<Name, Name>> additionalCapabilities = null)
    {
        Browser = browser.CheckNotNull(nameof(browser));
        if (platforms != null)
        {
            this.platforms.AddRange(platforms);
        }

        if (versions != null)
        {
            this.versions.AddRange(versions);
        }

        if (additionalCapabilities != null)
        {
            this.additionalCapabilities.AddRange(additionalCapabilities);
        }
    }

    public BrowserName Browser { get; }

    public IEnumerable<Name> Platforms => platforms;

    public IEnumerable<Name> Versions => versions;

    public IEnumerable<KeyValuePair<Name, Name>> AdditionalCapabilities => additionalCapabilities;

    public override bool Equals(object obj)
    {
        return Equals(obj as DesiredCapabilities);
    }

    public bool Equals(DesiredCapabilities other)
    {
        if (other == null)
        {
            return false;
        }

        return Browser.Equals(other.Browser) &&
               Platforms.SequenceEqual(other.Platforms) &&
               Versions.SequenceEqual(other.Versions) &&
               AdditionalCapabilities.SequenceEqual(other.AdditionalCapabilities);
    }

    public override int GetHashCode()
    {
        int platformsHash = HashHelper.HashCode(Platforms);
        int versionsHash = HashHelper.HashCode(Versions);
        int additionalCapabilitiesHash = HashHelper.HashCode(AdditionalCapabilities);

        return HashHelper.HashCode(Browser, platformsHash, versionsHash, additionalCapabilitiesHash);
    }

    /// <summary>
    /// Example: platforms [win, linux], versions [1, 2] and extra foo=a and foo=b give 1×2×2×2 = 8
    /// combinations, each holding browserName, platform, version and foo. An empty dimension is
    /// skipped rather than producing zero results.
    /// </summary>
    public IList<CapabilityCombination> Combine()
    {
        var browserCombination = new List<CapabilityCombination>
        {
            new CapabilityCombination(new KeyValuePair<Name, Name>(CapabilityKeys.BrowserKey, Browser.Value)),
        };

        var platformCombinations = ConvertCapabilityCombinationList(CapabilityKeys.PlatformKey, platforms);

        var versionCombinations = ConvertCapabilityCombinationList(CapabilityKeys.VersionKey, versions);

        // Grouping by key makes repeated values of one capability into alternatives. For example,
        // foo=a and foo=b form a two-entry list, so each combination gets exactly one of them.
        var additionalCapabilityLists = GroupByCapabilityName(additionalCapabilities);

        // Combines the first two lists then progressively combines the rest with that first list
        var finalCombination = Combine(browserCombination, platformCombinations);
        finalCombination = Combine(finalCombination, versionCombinations);

        foreach (var additionalCapabilityList in additionalCapabilityLists)
        {
            finalCombination = Combine(finalCombination, additionalCapabilityList);
        }

        return finalCombination;
    }

    /// <summary>
    /// Example: key platform with values [win, linux] gives two combinations, {platform=win} and
    /// {platform=linux}.
    /// </summary>
    private List<CapabilityCombination> ConvertCapabilityCombinationList(Name key,
                                                                         IList<Name> values)
    {
        return values.Select(value => new CapabilityCombination(new KeyValuePair<Name, Name>(key, value))).ToList();
    }

    private List<List<CapabilityCombination>> GroupByCapabilityName(IEnumerable<KeyValuePair<Name, Name>> capabilities)
    {
        return capabilities.GroupBy(c => c.Key)
                .Select(g => g.Select(x => new CapabilityCombination(x))
                        .ToList())
                .ToList();
    }

    /// <summary>
    /// When one side is empty, a copy of the other is returned unchanged, so missing dimensions
    /// don't wipe out earlier ones.
    /// </summary>
    private List<CapabilityCombination> Combine(List<CapabilityCombination> first,
                                                List<CapabilityCombination> second)
    {
        if (first.Count == 0)
        {
            return second.ToList();
        }

        if (second.Count == 0)
        {
            return first.ToList();
        }

        // Joining on a constant key pairs every f with every s, in f-major order. Merging rejects
        // duplicate keys, so extra capability names must differ from browserName, platform and
        // version.
        return first.Join(second, f => true, s => true, (f, s) => new CapabilityCombination(f, s)).ToList();
    }
}
