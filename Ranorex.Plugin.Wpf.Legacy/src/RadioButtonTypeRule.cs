/*
 * Reports RadioButton for any element that is a WPF RadioButton, including subclasses, and Unknown
 * otherwise, without looking at type names.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf
{
    internal class RadioButtonTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new RadioButtonTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if(dependencyObject is RadioButton)
            {
                return RanorexRole.RadioButton;
            }

            return RanorexRole.Unknown;
        }
    }
}
