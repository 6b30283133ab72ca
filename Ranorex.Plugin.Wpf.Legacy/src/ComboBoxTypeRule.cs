/*
 * Gives ComboBox for a WPF ComboBox and for DevExpress.Xpf editor types recognised by name; every
 * other element is Unknown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin.Wpf
{
    internal class ComboBoxTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new ComboBoxTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is ComboBox)
            {
                return RanorexRole.ComboBox;
            }

            // Namespace is null for a type in the global namespace, and the comparison with true
            // treats that as no match. Inside DevExpress.Xpf, a name ending in ComboBoxEdit or
            // ComboBoxEditEx qualifies, and so does any type in the hierarchy named ComboBoxEdit.
            if (dependencyObject.GetType().Namespace?.StartsWith("DevExpress.Xpf") == true)
            {
                if (dependencyObject.GetType().Name.EndsWith("ComboBoxEdit"))
                {
                    return RanorexRole.ComboBox;
                }
                if (dependencyObject.GetType().Name.EndsWith("ComboBoxEditEx"))
                {
                    return RanorexRole.ComboBox;
                }

                if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n =>
                        n == "ComboBoxEdit"))
                {
                    return RanorexRole.ComboBox;
                }
            }

            return RanorexRole.Unknown;
        }
    }
}
