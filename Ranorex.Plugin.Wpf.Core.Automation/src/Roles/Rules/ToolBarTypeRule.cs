/*
 * Reports ToolBar for a WPF ToolBar or any subclass and Unknown otherwise, including for a null
 * argument, because is is false for null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class ToolBarTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole( DependencyObject dependencyObject )
        {
            if ( dependencyObject is ToolBar )
            {
                return RanorexRole.ToolBar;
            }
            
            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new ToolBarTypeRule();
    }
}
