/*
 * Presents progress bars as the ProgressBar role, only translating the role's MinValue and
 * MaxValue attribute names to the WPF Minimum and Maximum properties.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WpfProgressBar : WpfRole
    {
        public static WpfProgressBar Instance { get; } = new WpfProgressBar();
        public override Role Role { get { return Role.ProgressBar; } }
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            // Compared case-insensitively; e.g. 'maxvalue' yields 'Maximum', while 'Value' passes
            // through unchanged.
            switch( roleAttributeName.ToUpperInvariant() )
            {
                case "MINVALUE":
                {
                    return "Minimum";
                }
                case "MAXVALUE":
                {
                    return "Maximum";
                }
                default:
                {
                    return roleAttributeName;
                }
            }
        }
    }
}
