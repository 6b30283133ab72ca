/*
 * Gives a WPF object the ComboBox role when it is a standard ComboBox. Types in a DevExpress.Xpf
 * namespace also get that role when their name ends in ComboBoxEdit or ComboBoxEditEx, or when a
 * type in their hierarchy is named exactly ComboBoxEdit. Every other object gets Unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class ComboBoxTypeRule : IRoleTypeRule
    {
        /// <summary>
        /// The rule has no fields, so one shared instance serves all callers.
        /// </summary>
        public static readonly IRoleTypeRule Instance = new ComboBoxTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is ComboBox)
            {
                return RanorexRole.ComboBox;
            }

            // A type without a namespace yields null here, which counts as no match.
            if (dependencyObject.GetType().Namespace?.StartsWith("DevExpress.Xpf") ?? false)
            {
                if (dependencyObject.GetType().Name.EndsWith("ComboBoxEdit"))
                {
                    return RanorexRole.ComboBox;
                }

                if (dependencyObject.GetType().Name.EndsWith("ComboBoxEditEx"))
                {
                    return RanorexRole.ComboBox;
                }

                // Check whether any type in the inheritance hierarchy is named "ComboBoxEdit".
                IEnumerable<Type> inheritanceHierarchy = TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType());
                // Catches subclasses whose own names end differently, for example a type named
                // CustomEditor that derives from ComboBoxEdit.
                if (inheritanceHierarchy.Select(t => t.Name).Any(n => n == "ComboBoxEdit"))
                {
                    return RanorexRole.ComboBox;
                }
            }
            return RanorexRole.Unknown;
        }
    }
}
