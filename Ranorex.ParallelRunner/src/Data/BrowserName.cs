/*
 * Normalizes user-supplied browser names to canonical names through a case-insensitive alias
 * table. IsValid reports whether a string is a known alias, and Create builds an instance whose
 * Value holds the canonical name. Callers should check IsValid before Create, because the
 * constructor's lookup fails for unknown aliases. Equality and hashing use only the canonical
 * Value, so different aliases of one browser produce equal instances.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Data;

internal sealed class BrowserName : IEquatable<BrowserName>
{
    /// <summary>
    /// Keys are lowercase aliases and values are canonical names, e.g. "edge" and "microsoftedge"
    /// both give "MicrosoftEdge". Input is lowercased before lookup, so new keys must be lowercase
    /// too.
    /// </summary>
    private static readonly Dictionary<string, string> map = new Dictionary<string, string>
    {
        { "firefox", "firefox" },
        {
            "internet explorer", "internet explorer"
        },
        {
            "ie",
            "internet explorer"
        },
        {
            "internetexplorer",
            "internet explorer"
        },
        {
            "edge",
            "MicrosoftEdge"
        },
        {
            "microsoftedge",
            "MicrosoftEdge"
        },
        {
            "chrome",
            "chrome"
        },
        {
            "safari",
            "safari"
        },
    };

    public static bool IsValid(string browser)
    {
        if (browser.IsNullOrWhiteSpace())
        {
            return false;
        }

        // Lowercasing makes the check case-insensitive, but whitespace is not trimmed, so "
        // chrome" is rejected.
        return map.ContainsKey(browser.ToLowerInvariant());
    }

    public static BrowserName Create(string browser)
    {
        browser.CheckIsReadable(nameof(browser));
        return new BrowserName(browser);
    }

    private BrowserName(string browser)
    {
        // The dictionary indexer throws KeyNotFoundException for an alias missing from the map.
        Value = map[browser.ToLowerInvariant()].ToName();
    }

    public Name Value { get; }

    public override bool Equals(object obj)
    {
        return Equals(obj as BrowserName);
    }

    public bool Equals(BrowserName other)
    {
        if (other == null)
        {
            return false;
        }

        return Value.Equals(other.Value);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override string ToString()
    {
        return Value.Value;
    }
}
