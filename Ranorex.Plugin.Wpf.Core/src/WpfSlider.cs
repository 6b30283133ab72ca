/*
 * Presents sliders as the Slider role; the only customisation is translating MinValue and MaxValue
 * to the WPF Minimum and Maximum properties.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WpfSlider : WpfRole
    {
        public static WpfSlider Instance { get; } = new WpfSlider();
        public override Role Role { get { return Role.Slider; } }
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            // Case-insensitive; any other name, such as Value, is returned unchanged rather than
            // via the base translation.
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
