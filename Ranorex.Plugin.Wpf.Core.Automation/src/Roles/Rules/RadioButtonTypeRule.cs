/*
 * Returns the RadioButton role for a WPF RadioButton or any subclass of it, and Unknown for every
 * other object.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class RadioButtonTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new RadioButtonTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is RadioButton)
            {
                return RanorexRole.RadioButton;
            }

            return RanorexRole.Unknown;
        }
    }

}
