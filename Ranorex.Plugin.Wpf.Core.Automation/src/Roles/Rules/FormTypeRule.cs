/*
 * Assigns the Form role to top-level surfaces: any type with an inherited type named exactly
 * Window or WindowBase, regardless of namespace, any Popup, and any type whose own name ends in
 * Dialog.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class FormTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "Window"))
                return RanorexRole.Form;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "WindowBase"))
                return RanorexRole.Form;

            if (dependencyObject is Popup)
                return RanorexRole.Form;

            // This is a case-sensitive suffix test on the short name only, so a class named, say,
            // AboutDialog matches.
            if (dependencyObject.GetType().Name.EndsWith("Dialog"))
                return RanorexRole.Form;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new FormTypeRule();
    }
}
