/*
 * Gives CheckBox for a WPF CheckBox or any subclass of it, and Unknown for every other element.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin.Wpf
{
    internal class CheckBoxTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new CheckBoxTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is CheckBox)
            {
                return RanorexRole.CheckBox;
            }

            return RanorexRole.Unknown;
        }
    }
}
