/*
 * Gives the StatusBar role to a WPF StatusBar or subclass, or to a type whose hierarchy contains
 * the name "RadRichTextBoxStatusBar". All other objects get Unknown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class StatusBarTypeRule : IRoleTypeRule
    {
		public static readonly IRoleTypeRule Instance = new StatusBarTypeRule();
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is StatusBar)
                return RanorexRole.StatusBar;

			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t=>t.Name).Any(n=>n == "RadRichTextBoxStatusBar"))
				return RanorexRole.StatusBar;

			return RanorexRole.Unknown;
        }
    }
}
