/*
 * Translates between role-level attribute names and values and the WPF properties that back them.
 * TranslateValueFrom hands DependencyObject values to a property operator chosen for the object.
 * It converts the other values by attribute name, and TranslateValueTo does the reverse conversion
 * for values written back. The Translations table maps each role attribute to an ordered list of
 * candidate WPF properties. GetAlternatives keeps only the candidates the element already exposes
 * or that are always available. GetTranslatableRoleProperties uses that filter to offer synthetic
 * properties for role attributes an element lacks but can derive from its own properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin.Wpf
{
    internal static class AttributeTranslator
    {
        /// <summary>
        /// A DependencyObject value is not returned as is: the operator picked by
        /// DepoStrategySelection for this context and object computes the synthetic value under the
        /// given name. The LabeledBy attribute is excluded from this path, so its DependencyObject
        /// value reaches InternalTranslateValueFrom, which returns it unchanged.
        /// </summary>
        internal static Res<object, WpfError> TranslateValueFrom(string name, object value, TypeDescriberContext context)
        {
            if (name != "AutomationProperties_LabeledBy" && value is DependencyObject)
            {
                var dependencyObject = value as DependencyObject;
                return DepoStrategySelection.GetPropertyOperator(context, dependencyObject).GetSyntheticPropertyValue(dependencyObject, name);
            }

            // All other values are converted by attribute name and wrapped with WpfResult.From.
            return WpfResult.From(InternalTranslateValueFrom(name, value));
        }

        /// <summary>
        /// Keys are matched ignoring case, so "checked" and "Checked" hit the same entry. Each
        /// array lists candidate properties in the order GetAlternatives yields them. For example,
        /// Text tries Header, then Content, then the Actual variants, then Document and Password.
        /// TextColor and BackgroundColor share exactly the candidates of Text.
        /// </summary>
        private static readonly Dictionary<string, WpfPropertyRef[]> Translations = new Dictionary<string, WpfPropertyRef[]>(StringComparer.OrdinalIgnoreCase)
                                               {
                                                   { "Pressed", new [] { WpfPropertyRef.Dep("IsPressed") } },
                                                   { "Checked", new [] { WpfPropertyRef.Dep("IsChecked") } },
                                                   { "Selected", new [] { WpfPropertyRef.Dep("IsSelected") } },
                                                   { "Expanded", new [] { WpfPropertyRef.Dep("IsExpanded") } },
                                                   { "Active", new [] { WpfPropertyRef.Dep("IsActive") } },
                                                   { "CheckState", new [] { WpfPropertyRef.Dep("IsChecked") }},
                                                   { "IsHeader", new [] { WpfPropertyRef.Synth("IsHeader") }},
                                                   { "Text", new [] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent"), WpfPropertyRef.Xaml("Document"), WpfPropertyRef.Inst("Document"), WpfPropertyRef.Inst("Password") } },
                                                   { "Caption", new [] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent"), WpfPropertyRef.Inst("Name"), WpfPropertyRef.Inst("Text"), WpfPropertyRef.Dep("Text") } },
                                                   { "Title", new [] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent") } },
                                                   { "TextColor", new [] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent"), WpfPropertyRef.Xaml("Document"), WpfPropertyRef.Inst("Document"), WpfPropertyRef.Inst("Password") } },
                                                   { "BackgroundColor", new [] { WpfPropertyRef.Dep("Header"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader"), WpfPropertyRef.Dep("ActualContent"), WpfPropertyRef.Xaml("Document"), WpfPropertyRef.Inst("Document"), WpfPropertyRef.Inst("Password") } },
                                                   { "Value", new [] { WpfPropertyRef.Dep("DisplayDate"), WpfPropertyRef.Dep("Text"), WpfPropertyRef.Dep("Content"), WpfPropertyRef.Dep("ActualHeader") } },
                                                   { "SelectedItemIndex", new [] { WpfPropertyRef.Dep("SelectedIndex") } },
                                                   { "SelectedItemText", new [] { WpfPropertyRef.Dep("Text"), WpfPropertyRef.Dep("SelectedValue"), WpfPropertyRef.Dep("SelectedItem") } },
                                                   { "SelectionText", new [] { WpfPropertyRef.Dep("SelectedText"), WpfPropertyRef.Dep("Text") } },
                                                   { "DropDownVisible", new [] { WpfPropertyRef.Dep("IsDropDownOpen") } },
                                                   { "MinValue", new [] { WpfPropertyRef.Dep("Minimum") } },
                                                   { "MaxValue", new [] { WpfPropertyRef.Dep("Maximum") } },
                                                   { "PageSize", new [] { WpfPropertyRef.Dep("LargeChange") } },
                                                   { "State", new [] { WpfPropertyRef.Dep("WindowState") } },
                                                   { "Url", new [] { WpfPropertyRef.Dep("NavigateUri") } },
                                                   { "ColumnIndex", new [] { WpfPropertyRef.Dep(DepoHelper.RxColumnIndexPropertyName) } },
                                                   { "RowIndex", new [] { WpfPropertyRef.Dep(DepoHelper.RxRowIndexPropertyName) } },
                                                   { "Index", new [] { WpfPropertyRef.Dep(DepoHelper.RxItemIndexPropertyName), WpfPropertyRef.Dep(DepoHelper.RxRowIndexPropertyName) } },
                                                   { "Style", new [] { WpfPropertyRef.Inst("Orientation") } },
                                               };

        // alternatives that are always available 
        private static readonly string[] AlwaysAvailableAlternatives = new[]
                                                                {   DepoHelper.RxColumnIndexPropertyName, 
                                                                    DepoHelper.RxRowIndexPropertyName, 
                                                                    DepoHelper.RxItemIndexPropertyName, 
                                                                    "IsHeader",
                                                                };

        /// <summary>
        /// Only role attributes that the known lookup does not already contain and that have at
        /// least one usable alternative are yielded. Each is described as a synthetic property with
        /// an empty type. The sequence is lazy, so the role map and lookup are read while the
        /// caller enumerates.
        /// </summary>
        public static IEnumerable<WpfPropertyDescription> GetTranslatableRoleProperties(RanorexRole role, ILookup<string, WpfPropertyDescription> known)
        {
            foreach (var propName in RoleAttributeMap.Instance.ItemsOf(role).Where(roleProp => !known.Contains(roleProp)).Where(roleProp => HasAlternative(known, roleProp)))
            {
                bool readonli = false;
                if (known[propName].Any())
                {
                    readonli = known[propName].All(x => x.ReadOnly);
                }

                // can't use decoration type because Decoration + pattern provider will cause Ranorex Client crashes!!
                yield return new WpfPropertyDescription(propName, WpfType.Empty, readonli, WpfPropertyType.SyntheticProperty);
            }
        }

        /// <summary>
        /// False for any name that has no entry in Translations, and false when none of its
        /// candidates survive the GetAlternatives filter.
        /// </summary>
        public static bool HasAlternative(ILookup<string, WpfPropertyDescription> known, string property)
        {
            return GetAlternatives(known, property).Any();
        }

        /// <summary>
        /// A name absent from Translations gives null from TryGet, which the ?? turns into an empty
        /// sequence. A candidate is kept if the element's known properties contain its name or if
        /// it is one of the always-available names, compared ignoring case. Example: "Pressed"
        /// yields the IsPressed reference only when known contains IsPressed. "Index" always yields
        /// both of its index properties. The filter is deferred until enumeration.
        /// </summary>
        public static IEnumerable<WpfPropertyRef> GetAlternatives(ILookup<string, WpfPropertyDescription> known, string property)
        {
            return Translations.TryGet(property)
                ?.Where(alternative => known.Contains(alternative.Name) || AlwaysAvailableAlternatives.Any(always => string.Equals(alternative.Name, always, StringComparison.OrdinalIgnoreCase)))
                ?? Enumerable.Empty<WpfPropertyRef>();
        }

        /// <summary>
        /// Converts WinForms-style values into their WPF form. CheckState.Checked becomes true,
        /// Unchecked becomes false, and Indeterminate becomes null, matching a nullable IsChecked.
        /// Values of any other type, or enum values outside the listed cases, fall through
        /// unchanged.
        /// </summary>
        public static object TranslateValueTo(object value)
        {
            if (value is CheckState)
            {
                switch ((CheckState)value)
                {
                    case CheckState.Checked: return true;
                    case CheckState.Unchecked: return false;
                    case CheckState.Indeterminate: return null;
                }
            }

            if (value is FormWindowState)
            {
                switch ((FormWindowState)value)
                {
                    case FormWindowState.Minimized: return WindowState.Minimized;
                    case FormWindowState.Maximized: return WindowState.Maximized;
                    case FormWindowState.Normal: return WindowState.Normal;
                }
            }

            return value;
        }

        /// <summary>
        /// Inverse of TranslateValueTo for values read from WPF. Attribute names are compared
        /// ignoring case.
        /// </summary>
        private static object InternalTranslateValueFrom(string name, object value)
        {
            if (name.Equals("CheckState", StringComparison.InvariantCultureIgnoreCase))
            {
                // A bool maps to Checked or Unchecked. Null or any non-bool value maps to
                // Indeterminate.
                var flag = value as bool?;
                if (flag.HasValue)
                {
                    return flag.GetValueOrDefault() ? CheckState.Checked : CheckState.Unchecked;
                }

                return CheckState.Indeterminate;
            }

            if (name.Equals("Style", StringComparison.InvariantCultureIgnoreCase))
            {
                // Style reads Orientation via the Translations table, so the boxed enum unboxes to
                // its underlying int. Horizontal (0) becomes 1 and Vertical (1) becomes 2.
                try
                {
                    // add +1 to translate 0-based index to 1-based index
                    return (int)value + 1;   // will return 0 if value is no translatable to int
                }
                catch
                {
                    return 0;
                }
            }

            if (name.Equals("State", StringComparison.InvariantCultureIgnoreCase))
            {
                // Maps WPF WindowState back to FormWindowState, the reverse of the FormWindowState
                // case in TranslateValueTo.
                switch ((WindowState)value)
                {
                    case WindowState.Minimized: return FormWindowState.Minimized;
                    case WindowState.Maximized: return FormWindowState.Maximized;
                    case WindowState.Normal: return FormWindowState.Normal;
                }
            }

            // Every other attribute name returns the value untouched.
            return value;
        }
    }
}
