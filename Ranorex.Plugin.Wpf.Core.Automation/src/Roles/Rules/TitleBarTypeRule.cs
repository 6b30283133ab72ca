/*
 * Reports TitleBar for any object whose runtime type name ends with WindowChrome, whatever its
 * namespace, and Unknown for everything else.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class TitleBarTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole( DependencyObject dependencyObject )
        {
            // Base type names are not checked, and a null argument throws here.
            if ( dependencyObject.GetType().Name.EndsWith( "WindowChrome" ) )
            {
                return RanorexRole.TitleBar;
            }
            
            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new TitleBarTypeRule();
    }
}
