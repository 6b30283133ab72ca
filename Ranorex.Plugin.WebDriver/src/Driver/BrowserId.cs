/*
 * Wraps a browser id string so that two ids differing only in letter case compare and hash as
 * equal, which lets it be used as a dictionary key.
 */
using System;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    ///     Represents the id of a remote web driver application.
    /// </summary>
    internal sealed class BrowserId : IEquatable<BrowserId>
    {
        private readonly string id;

        public BrowserId(string id)
        {
            this.id = id.CheckIsReadable("id");
        }

        public string Value => id;

        public bool Equals(BrowserId other)
        {
            if (other == null)
            {
                return false;
            }

            return Value.Equals(other.Value, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BrowserId);
        }

        public override int GetHashCode()
        {
            // Uses the same case-insensitive rule as Equals, so "Chrome" and "chrome" get one hash
            // code, as a dictionary needs.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Value);
        }
    }
}
