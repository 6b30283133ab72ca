/*
 * Matches Ranorex attribute names to WPF properties that can stand in for them, and converts
 * values between the Ranorex and WPF forms. GetTranslatableRoleProperties takes the attributes of
 * a role that the object does not already expose. It keeps those for which GetAlternatives finds a
 * usable WPF property in the Translations table, and yields a synthetic property description for
 * each. TranslateValueFrom sends DependencyObject values to the property operator chosen for that
 * object. It passes all other values through InternalTranslateValueFrom, which rewrites
 * CheckState, Style and State values. TranslateValueTo maps CheckState and FormWindowState values
 * back to WPF's nullable bool and WindowState.
 */
namespace Ranorex.Plugin.Wpf.Core.Tools.Cool
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;

    using Ranorex.Core.Contracts;
    using Ranorex.Plugin.Wpf.Core.Extensions;
    using Ranorex.Plugin.Wpf.Core.Tools.Strategies;

    /// <summary>
    /// Static class whose only state is its two lookup tables; nothing in this class changes them
    /// after they are built.
    /// </summary>
    internal static class AttributeTranslator
    {
        /// <summary>
        /// Ranorex attribute name to WPF attribute/property names mapping.
        /// </summary>
        private static readonly Dictionary<string, WpfPropertyRef[]> Translations = new Dictionary<string, WpfPropertyRef[]>(StringComparer.OrdinalIgnoreCase)
                                                                                    {
                                                                                        { "Pressed", new[] { WpfPropertyRef.Dep("IsPressed") } },
                                                                                        { "Checked", new[] { WpfPropertyRef.Dep("IsChecked") } },
                                                                                        { "Selected", new[] { WpfPropertyRef.Dep("IsSelected") } },
                                                                                        { "Expanded", new[] { WpfPropertyRef.Dep("IsExpanded") } },
                                                                                        { "Active", new[] { WpfPropertyRef.Dep("IsActive") } },
                                                                                        { "CheckState", new[] { WpfPropertyRef.Dep("IsChecked") } }, //// Translated by TranslateValueFrom

                                                                                        // e.g. TestControlLv.GlobalTestNavigation.Column headerDateWatched.Row Entry.ListView ItemText
                                                                                        { "IsHeader", new[] { WpfPropertyRef.Synth("IsHeader") } },

                                                                                        { "Text", new[] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent"), WpfPropertyRef.Xaml("Document"), WpfPropertyRef.Inst("Document"), WpfPropertyRef.Inst("Password") } },
                                                                                        { "Caption", new[] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent"), WpfPropertyRef.Inst("Name"), WpfPropertyRef.Inst("Text"), WpfPropertyRef.Dep("Text") } },
                                                                                        { "Title", new[] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent") } },
                                                                                        { "TextColor", new[] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent"), WpfPropertyRef.Xaml("Document"), WpfPropertyRef.Inst("Document"), WpfPropertyRef.Inst("Password") } },
                                                                                        { "BackgroundColor", new[] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent"), WpfPropertyRef.Xaml("Document"), WpfPropertyRef.Inst("Document"), WpfPropertyRef.Inst("Password") } },
                                                                                        { "Value", new[] { WpfPropertyRef.Dep("DisplayDate"), WpfPropertyRef.Dep("Text"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader") } },

                                                                                        { "SelectedItemIndex", new[] { WpfPropertyRef.Dep("SelectedIndex") } },
                                                                                        { "SelectedItemText", new[] { WpfPropertyRef.Dep("Text"), WpfPropertyRef.Dep("SelectedValue"), WpfPropertyRef.Dep("SelectedItem") } },
                                                                                        { "SelectionText", new[] { WpfPropertyRef.Dep("SelectedText"), WpfPropertyRef.Dep("Text") } },
                                                                                        { "DropDownVisible", new[] { WpfPropertyRef.Dep("IsDropDownOpen") } },

                                                                                        { "MinValue", new[] { WpfPropertyRef.Dep("Minimum") } },
                                                                                        { "MaxValue", new[] { WpfPropertyRef.Dep("Maximum") } },
                                                                                        { "PageSize", new[] { WpfPropertyRef.Dep("LargeChange") } },

                                                                                        { "State", new[] { WpfPropertyRef.Dep("WindowState") } },

                                                                                        { "Url", new[] { WpfPropertyRef.Dep("NavigateUri") } },

                                                                                        // grid cells etc.
                                                                                        { "ColumnIndex", new[] { WpfPropertyRef.Dep(DepoHelperCore.RxColumnIndexPropertyName) } },
                                                                                        { "RowIndex", new[] { WpfPropertyRef.Dep(DepoHelperCore.RxRowIndexPropertyName) } },
                                                                                        { "Index", new[] { WpfPropertyRef.Dep(DepoHelperCore.RxItemIndexPropertyName), WpfPropertyRef.Dep(DepoHelperCore.RxRowIndexPropertyName) } },

                                                                                        // remote probing (generated by Windows Style Dissector)
                                                                                        { "Style", new[] { WpfPropertyRef.Inst("Orientation") } },
                                                                                    };

        /// <summary>
        /// Names accepted by GetAlternatives even when the object's known properties do not list
        /// them, compared ignoring case. This lets grid index and header lookups work on any
        /// control.
        /// </summary>
        private static readonly string[] AlwaysAvailableAlternatives = new[]
                                                                       {
                                                                           DepoHelperCore.RxColumnIndexPropertyName,
                                                                           DepoHelperCore.RxRowIndexPropertyName,
                                                                           DepoHelperCore.RxItemIndexPropertyName,
                                                                           "IsHeader",
                                                                       };

        /// <summary>
        /// Translates <paramref name="value"/> read from <paramref name="name"/>.
        /// </summary>
        /// <param name="name">Name of the attribute/property.</param>
        /// <param name="context">object that value was read from</param>
        /// <param name="value">Value to translate.</param>
        /// <returns>Translated value.</returns>
        internal static Res<object, WpfError> TranslateValueFrom(string name, object value, TypeDescriberContext context)
        {
            // AutomationProperties_LabeledBy is excluded, so a DependencyObject read from it falls
            // through to InternalTranslateValueFrom. It matches none of that method's names there
            // and comes back unchanged.
            if (name != "AutomationProperties_LabeledBy" && value is DependencyObject)
            {
                // for dependency objs we might need to ask their corresponding operator; they might share depos by reference
                var depo = value as DependencyObject;

                // as we end up in recursive situation with injected parent nodes, we need to query the correct
                // strategy for depo; might differ from actual node's strategy (see injected headers)
                var propertyStrategy = DepoStrategySelection.GetPropertyOperator(context, depo);
                // The operator is chosen for the value object itself rather than the node being
                // described, because the two can use different strategies.
                var syntheticValue = propertyStrategy.GetSyntheticPropertyValue(depo, name);

                // This result goes straight back to the caller, so the CheckState, Style and State
                // conversions are never applied to DependencyObject values.
                return syntheticValue;
            }

            // InternalTranslateValueFrom runs before WpfResult.From is called, so an exception it
            // throws (an invalid cast or NotSupportedException for State) leaves this method
            // instead of becoming part of the result.
            return WpfResult.From(InternalTranslateValueFrom(name, value));
        }

        private static object InternalTranslateValueFrom(string name, object value)
        {
            // translations on client-side
            if (name.Equals("CheckState", StringComparison.InvariantCultureIgnoreCase))
            {
                // The "as" cast gives null for a null value and for any value that is not a bool,
                // so both end as Indeterminate.
                var boolValue = value as bool?;
                if (boolValue.HasValue)
                {
                    // For example, IsChecked true gives CheckState.Checked and false gives
                    // CheckState.Unchecked.
                    return boolValue.Value ? CheckState.Checked : CheckState.Unchecked;
                }

                // Null/indeterminate: is returned in testing mode; runtime returns false if null!
                return CheckState.Indeterminate;
            }
            else if (name.Equals("Style", StringComparison.InvariantCultureIgnoreCase))
            {
                // Unboxing to int succeeds for a boxed int and for a boxed enum whose underlying
                // type is int, such as WPF Orientation. Vertical (1) becomes 2, and Horizontal (0)
                // becomes 1.
                try
                {
                    // Ranorex Orientation.{Horizontal = 1, Vertical = 2} vs WPF Orientation.{Horizontal = 0, Vertical = 1}
                    return (int)value + 1;
                }
                catch
                {
                    // Null or any value that cannot be unboxed to int gives 0 instead of an error.
                    return 0;
                }
            }
            else if (name.Equals("State", StringComparison.InvariantCultureIgnoreCase))
            {
                // A null value throws on this cast. A boxed number that is not one of the three
                // named states reaches the default branch.
                switch ((WindowState)value)
                {
                    case WindowState.Maximized:
                        return FormWindowState.Maximized;
                    case WindowState.Minimized:
                        return FormWindowState.Minimized;
                    case WindowState.Normal:
                        return FormWindowState.Normal;
                    default:
                        // An undefined WindowState number fails here rather than being passed
                        // through.
                        throw new NotSupportedException();
                }
            }

            // Every other attribute name returns the value as it was read.
            return value;
        }

        /// <summary>
        /// Get all translatable properties that are known for a given role.
        /// </summary>
        /// <param name="role">Role whose properties should be evaluated.</param>
        /// <param name="known">Already known properties.</param>
        /// <returns>All translatable properties for the given <paramref name="role"/>.</returns>
        public static IEnumerable<WpfPropertyDescription> GetTranslatableRoleProperties(RanorexRole role, ILookup<string, WpfPropertyDescription> known)
        {
            // An attribute is kept only when the object does not already expose it under the same
            // name and at least one alternative exists. The query is lazy, so both checks run
            // while the caller enumerates.
            var missingTopLevelProperties = RoleAttributeMap.Instance.ItemsOf(role)
                .Where(roleProp => !known.Contains(roleProp) && HasAlternative(known, roleProp));

            foreach (var name in missingTopLevelProperties)
            {
                // Any() guards All(), which would be true for an empty group. Without it a name
                // with no known entries would count as read-only.
                var isReadOnly = known[name].Any()
                    && known[name].All(x => x.ReadOnly);

                // The declared type is object because the value may come from any of several
                // alternatives with different types. SyntheticProperty marks it as served through
                // translation rather than read directly.
                yield return new WpfPropertyDescription(name, typeof(object).ToWpfType(), isReadOnly, WpfPropertyType.SyntheticProperty);
            }
        }

        /// <summary>
        /// Any() stops at the first alternative that passes the filter, so the rest of the list is
        /// not checked.
        /// </summary>
        public static bool HasAlternative(ILookup<string, WpfPropertyDescription> known, string property)
        {
            return GetAlternatives(known, property).Any();
        }

        /// <summary>
        /// Translate value <paramref name="value"/> read from WPF application to Ranorex.
        /// </summary>
        /// <param name="value">Value to translate.</param>
        /// <returns>Translated <paramref name="value"/>.</returns>
        public static object TranslateValueTo(object value)
        {
            // Reverse of the CheckState reading: Checked gives true, Unchecked gives false and
            // Indeterminate gives null, which suits WPF's nullable IsChecked.
            if (value is CheckState)
            {
                switch ((CheckState)value)
                {
                    case CheckState.Checked:
                        return true;
                    case CheckState.Unchecked:
                        return false;
                    case CheckState.Indeterminate:
                        return null;
                    default:
                        // A CheckState number outside the three defined values throws instead of
                        // being passed on.
                        throw new NotSupportedException();
                }
            }

            // Reverse of the State reading: WinForms FormWindowState values map back to the WPF
            // WindowState member with the same name.
            if (value is FormWindowState)
            {
                switch ((FormWindowState)value)
                {
                    case FormWindowState.Maximized:
                        return WindowState.Maximized;
                    case FormWindowState.Minimized:
                        return WindowState.Minimized;
                    case FormWindowState.Normal:
                        return WindowState.Normal;
                    default:
                        throw new NotSupportedException();
                }
            }

            // Other values are returned as they are; that includes Style integers, which this
            // method does not shift back by one.
            return value;
        }

        /// <summary>
        /// Get a list of WPF property names that can be used as a replacement for <paramref name="property"/> (ordered).
        /// </summary>
        /// <param name="known">List of properties declared on WPF object that can be acceees.</param>
        /// <param name="property">Ranorex property name.</param>
        /// <returns>List of names (translated property names)</returns>
        public static IEnumerable<WpfPropertyRef> GetAlternatives(ILookup<string, WpfPropertyDescription> known, string property)
        {
            // The null-conditional and ?? turn an attribute with no table entry into an empty
            // sequence rather than null. The filter keeps the table's order, so earlier entries
            // take precedence. For example, "Caption" on an object that knows Content and Name
            // yields Content, then Name.
            var alternatives = Translations.TryGet(property)?.Where(alternative =>
                                                                        known.Contains(alternative.Name) ||

                                                                        // e.g. look for Wpf_ColumnIndex on a generic WPF control, even tough we do not have a regular ColumnIndex property
                                                                        AlwaysAvailableAlternatives.Any(always => string.Equals(alternative.Name, always, StringComparison.OrdinalIgnoreCase)))
                                                                    ?? Enumerable.Empty<WpfPropertyRef>();

            // The sequence is lazy, so it is filtered again against known each time it is
            // enumerated.
            return alternatives;
        }
    }
}
