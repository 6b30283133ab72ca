/*
 * Holds one browser with an optional platform and version, plus named extra capabilities. Equality
 * and hashing cover all four parts. The extra capabilities are stored privately and handed out
 * only as copies, so they change only through AddAdditionalCapabilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Data;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Data;

internal sealed class CapabilitiesInput : IEquatable<CapabilitiesInput>
{
    private readonly Dictionary<Name, Name> additionalCapabilities = new Dictionary<Name, Name>();

    public CapabilitiesInput(BrowserName browser)
    {
        Browser = browser.CheckNotNull(nameof(browser));
    }

    public BrowserName Browser { get; }

    public Opt<Name> Platform { get; set; }

    public Opt<Name> Version { get; set; }

    /// <summary>
    /// Builds a new copy on every access, so edits to the returned dictionary never reach this
    /// instance.
    /// </summary>
    public IDictionary<Name, Name> AdditionalCapabilities => new Dictionary<Name, Name>(additionalCapabilities);

    public void AddAdditionalCapabilities(Name capability,
                                          Name value)
    {
        capability.CheckNotNull(nameof(capability));
        value.CheckNotNull(nameof(value));

        // Dictionary.Add throws ArgumentException when the same capability name is added twice.
        additionalCapabilities.Add(capability, value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CapabilitiesInput);
    }

    public bool Equals(CapabilitiesInput other)
    {
        if (other == null)
        {
            return false;
        }

        // Platform and Version are compared with ==, and the extra capabilities are compared by
        // content through their copies.
        return Browser.Equals(other.Browser) &&
               Platform == other.Platform &&
               Version == other.Version &&
               AdditionalCapabilities.ContentEquals(other.AdditionalCapabilities);
    }

    public override int GetHashCode()
    {
        // Reduces the extra capabilities to one hash, which is then combined with the other three
        // fields.
        var additionalCapabilitiesHash = HashHelper.HashCode(additionalCapabilities.AsEnumerable());

        return HashHelper.HashCode(Browser, Platform, Version, additionalCapabilitiesHash);
    }
}
