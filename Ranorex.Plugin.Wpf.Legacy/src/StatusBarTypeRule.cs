/*
 * Assigns the StatusBar role to a WPF StatusBar or subclass, and also to any element whose lineage
 * includes a type named RadRichTextBoxStatusBar; all others get Unknown.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
    internal class StatusBarTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new StatusBarTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if(dependencyObject is StatusBar)
            {
                return RanorexRole.StatusBar;
            }

            // Compared by simple name as a string, so this check compiles without referencing the
            // assembly that defines that type.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RadRichTextBoxStatusBar")) {
                return RanorexRole.StatusBar;
            }

            return RanorexRole.Unknown;
        }
    }
}
