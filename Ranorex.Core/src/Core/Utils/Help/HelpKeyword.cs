using System;

namespace Ranorex.Core.Utils.Help
{
    /// <summary>
    /// A topic of the online help, given by its absolute URL.
    /// </summary>
    public sealed class HelpKeyword : IEquatable<HelpKeyword>
    {
        /// <summary>Base address of the online user guide.</summary>
        internal const string HelpBaseUrl = "https://www.ranorex.com/help/latest/";

        private HelpKeyword(string absoluteUrl)
        {
            AbsoluteUrl = absoluteUrl;
        }

        /// <summary>Gets the absolute URL of the help topic.</summary>
        public string AbsoluteUrl { get; }

        /// <summary>A topic of the online user guide, given by its path below the help base address.</summary>
        internal static HelpKeyword FromHelpPath(string relativePath)
        {
            return new HelpKeyword(HelpBaseUrl + (relativePath ?? string.Empty).TrimStart('/'));
        }

        /// <summary>A topic given by an absolute URL; <c>null</c> for a <c>null</c> or empty URL.</summary>
        public static HelpKeyword FromAbsoluteUrl(string absoluteUrl)
        {
            return string.IsNullOrEmpty(absoluteUrl) ? null : new HelpKeyword(absoluteUrl);
        }

        public bool Equals(HelpKeyword other)
        {
            return other != null && string.Equals(AbsoluteUrl, other.AbsoluteUrl, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HelpKeyword);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(AbsoluteUrl ?? string.Empty);
        }

        public override string ToString()
        {
            return AbsoluteUrl;
        }
    }
}
