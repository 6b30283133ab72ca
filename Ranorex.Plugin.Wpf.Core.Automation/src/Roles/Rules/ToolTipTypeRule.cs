/*
 * Reports ToolTip for a WPF ToolTip or any subclass and Unknown otherwise, including for a null
 * argument, because is is false for null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class ToolTipTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole( DependencyObject dependencyObject )
        {
            if ( dependencyObject is ToolTip )
            {
                return RanorexRole.ToolTip;
            }
            
            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new ToolTipTypeRule();
    }
}
