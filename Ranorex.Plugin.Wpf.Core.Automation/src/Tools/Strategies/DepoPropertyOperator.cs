/*
 * Reads and writes properties of a WPF DependencyObject by four routes: dependency properties,
 * public CLR properties found by reflection, XAML text, and synthetic names worked out here.
 * Dependency-property and XAML calls are forwarded to the injected DepoHelper, with two detours:
 * index refreshes before certain Control reads, and a scrolling attempt before a ScrollBar Value
 * write. A synthetic read tries a fixed chain of sources and passes the winner through
 * AttributeTranslator with the shared context. Synthetic names without their own source are
 * resolved through the alternatives DepoTypeDescriber reports, and those alternatives route back
 * into this class's getters and setters, synthetic ones included.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf.Core.Roles.Rules;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Tools.StrategyTools;
using DependencyObjectHandle = System.Windows.DependencyObject;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal sealed class DepoPropertyOperator : IPropertyOperator
    {
        private readonly DepoHelper dh;
        /// <summary>
        /// Supplies the non-computed properties of an object, from which AttributeTranslator picks
        /// alternatives for a synthetic name in both the read and write paths.
        /// </summary>
        private readonly DepoTypeDescriber dtd;
        /// <summary>
        /// Passed to AttributeTranslator.TranslateValueFrom, so translation of synthetic values can
        /// depend on the shared helpers.
        /// </summary>
        private readonly TypeDescriberContext context;

        public DepoPropertyOperator(DepoHelper dh, DepoTypeDescriber dtd, TypeDescriberContext context)
        {
            this.dh = dh;
            this.dtd = dtd;
            this.context = context;
        }

        /// <summary>
        /// A non-null reference counts as alive; nothing else about the object is checked.
        /// </summary>
        public bool IsAlive(DependencyObjectHandle depo)
        {
            return depo != null;
        }

        public Res<object, WpfError> GetDependencyPropertyValue(DependencyObjectHandle depo, string name)
        {
            // The item-index check wins, and the table check excludes it, so at most one refresh
            // runs; objects that are not a Control skip both and are read as they stand.
            var isItemIndexProperty = name == DepoHelperCore.RxItemIndexPropertyName && depo is Control;
            var isTableIndexProperty = !isItemIndexProperty && (DepoHelperCore.RxRowIndexPropertyName == name || DepoHelperCore.RxColumnIndexPropertyName == name) && depo is Control;

            if (isItemIndexProperty)
            {
                // The refresh has to run before the read at the end of the method, so that the
                // read returns the value ItemIndexHelper has just set.
                ItemIndexHelper.UpdateItemIndex((Control)depo);
            }

            if (isTableIndexProperty)
            {
                ItemIndexHelper.UpdateTableIndices((Control)depo);
            }

            return dh.GetDependencyPropertyValue(depo, name);
        }

        public Res<Unit, WpfError> SetDependencyPropertyValue(DependencyObjectHandle depo, string name, object value)
        {
            // Only a boxed double written to a ScrollBar's Value takes this route; an int value
            // goes straight to the plain setter.
            if (depo is ScrollBar && name == "Value" && value is double)
            {
                var res = WpfDirtyScrolling.TryScrollScrollBar(depo, (double)value);
                // A null result from TryScrollScrollBar means "not handled" and falls through to
                // the plain setter, while any non-null result, success or error, is returned as it
                // is.
                if (res != null)
                {
                    return res;
                }
            }
            return dh.SetDependencyPropertyValue(depo, name, value);
        }

        public Res<object, WpfError> GetInstancePropertyValue(DependencyObjectHandle depo, string name)
        {
            // Type.GetProperty(string) matches public properties by exact case and throws
            // AmbiguousMatchException when more than one property has that name.
            var propertyInfo = depo.GetType().GetProperty(name);
            if (propertyInfo == null)
                return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);

            // Exceptions thrown by the property getter propagate to the caller instead of becoming
            // a WpfError.
            return WpfResult.From(propertyInfo.GetValue(depo, null));
        }

        public Res<Unit, WpfError> SetInstancePropertyValue(DependencyObjectHandle depo, string name, object value)
        {
            var propertyInfo = depo.GetType().GetProperty(name);
            if (propertyInfo == null)
                return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);

            // A value of the wrong type, or a property without a setter, throws here rather than
            // producing an error result.
            propertyInfo.SetValue(depo, value, null);
            return WpfResult.Nil();
        }

        public Res<object, WpfError> GetSyntheticPropertyValue(DependencyObjectHandle depo, string name)
        {
            // Each Try method returns null for "not mine". The first non-null result ends the
            // chain, even an error, so a brush name whose brush is not solid never reaches the
            // translatable lookup, and the hacked names shadow any automation property of the same
            // name.
            var res = TryGetCustomlyHackedProperties(depo, name)
                ?? TryGetAutomationProperties(depo, name)
                ?? TryGetBrushProperty(depo, name)
                ?? TryGetTranslatableProperty(depo, name);
            // An error result and an Ok without a value both end in the same UnknownProperty error
            // below; only an Ok carrying a value is translated.
            if (res?.IsOk == true)
            {
                if (res.Ok.HasValue)
                    return AttributeTranslator.TranslateValueFrom(name, res.Ok.Value, context);
            }

            return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
        }

        public Res<Unit, WpfError> SetSyntheticPropertyValue(DependencyObjectHandle depo, string name, object value)
        {
            // Only the first alternative is written. The value is translated once here, but the
            // synthetic branch passes the untranslated value on, because the nested call
            // translates it itself.
            var alternatives = AttributeTranslator.GetAlternatives(dtd.GetNonComputedProperties(depo), name).Cached();
            if (!alternatives.Any())
                return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);

            var first = alternatives.FirstOrDefault();
            var v = AttributeTranslator.TranslateValueTo(value);
            switch (first.Type)
            {
                case WpfPropertyType.DependencyProperty:
                    return dh.SetDependencyPropertyValue(depo, first.Name, v);
                case WpfPropertyType.InstanceProperty:
                    return SetInstancePropertyValue(depo, first.Name, v);
                case WpfPropertyType.XamlProperty:
                    // XAML is written as the value's string form; a null value stays null.
                    return SetXaml(depo, first.Name, v?.ToString());
                case WpfPropertyType.SyntheticProperty:
                    // A synthetic alternative of the same name (IsHeader) is computed only and
                    // would recurse forever.
                    return string.Equals(first.Name, name, StringComparison.OrdinalIgnoreCase)
                        ? WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name)
                        : SetSyntheticPropertyValue(depo, first.Name, value);
                default:
                    throw new ArgumentException("Invalid enum value.");
            }
        }

        public Res<string, WpfError> GetXaml(DependencyObjectHandle depo, string name)
        {
            return dh.GetXaml(depo, name);
        }

        public Res<Unit, WpfError> SetXaml(DependencyObjectHandle depo, string name, string value)
        {
            return dh.SetXaml(depo, name, value);
        }

        private Res<object, WpfError> TryGetBrushProperty(DependencyObjectHandle depo, string name)
        {
            // A name outside the three colour names, or no DependencyProperty from the cache,
            // yields null so the chain moves on.
            var brushDependencyProperty = TryGetBrushDependencyProperty(depo, name);
            if (brushDependencyProperty == null) return null;
            
            var solidColorBrush = depo.GetValue(brushDependencyProperty) as SolidColorBrush;
            if (solidColorBrush != null)
                return WpfResult.From<object>(solidColorBrush.Color.ToString());

            // Any other brush, or no brush at all, gives an error rather than null, which stops
            // the synthetic chain.
            return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
        }

        private DependencyProperty TryGetBrushDependencyProperty(DependencyObjectHandle depo, string name)
        {
            // The match ignores case, so "ForegroundColor" selects Foreground.
            if (string.Equals(name, RxForegroundColorStr, StringComparison.OrdinalIgnoreCase))
                return dh.Cache.GetProperty(depo, "Foreground");
            if (string.Equals(name, RxBackgroundColorStr, StringComparison.OrdinalIgnoreCase))
                return dh.Cache.GetProperty(depo, "Background");
            if (string.Equals(name, RxBorderColorStr, StringComparison.OrdinalIgnoreCase))
                return dh.Cache.GetProperty(depo, "BorderBrush");

            return null;
        }

        const string RxForegroundColorStr = "FOREGROUNDCOLOR";
        const string RxBackgroundColorStr = "BACKGROUNDCOLOR";
        const string RxBorderColorStr = "BORDERCOLOR";

        private Res<object, WpfError> TryGetCustomlyHackedProperties(DependencyObjectHandle depo, string name)
        {
            // Upper-casing makes the match case-insensitive; a null name throws here.
            switch (name.ToUpperInvariant())
            {
                case "WIN32OWNERWINDOWLEVEL":
                    // The value is the number of handles returned, boxed as an int; three owning
                    // handles give 3.
                    return WpfResult.From<object>(HwndHelper.GetOwningWindowHandles(depo).Count());
                case "WIN32PARENTWINDOWLEVEL":
                    return WpfResult.From<object>(HwndHelper.GetParentWindowHandles(depo).Count());
                case "ISHEADER":
                    // True when any type in the hierarchy has a name ending in "Header", such as
                    // GridViewColumnHeader; a null depo gives false.
                    return WpfResult.From<object>(depo?.GetType().GetInheritanceHierarchy().Any(x => x.Name.EndsWith("Header")) == true);
                default:
                    return null;
            }
        }

        private Res<object, WpfError> TryGetAutomationProperties(DependencyObjectHandle depo, string name)
        {
            // Whatever the helper returns, null included, decides whether the brush and
            // translatable sources are tried after it.
            return AutomationPropertyHelper.GetAutomationPropertyValue(depo, name);
        }

        private Res<object, WpfError> TryGetTranslatableProperty(DependencyObjectHandle depo, string name)
        {
            // now check: which alternatives are available in this depo?
            var alternatives = AttributeTranslator.GetAlternatives(dtd.GetNonComputedProperties(depo), name).Cached();
            // With no alternatives the chain ends in null, and GetSyntheticPropertyValue reports
            // UnknownProperty.
            if (!alternatives.Any())
                return null;

            // Every alternative is read, not just the ones up to the first success.
            var results = alternatives.Select(alt => TryGet(depo, alt)).Cached();
            // Picks the first Ok whose value has non-empty text. Results of "", null and "OK" give
            // "OK"; if none qualifies, the first result is returned as it is, even an error.
            return results.Where(v => v.IsOk && v.Ok.Value != null).FirstOrDefault(v => !string.IsNullOrEmpty(v.Ok.Value.ToString())) ?? results.FirstOrDefault();
        }

        private Res<object, WpfError> TryGet(DependencyObjectHandle depo, WpfPropertyRef desc)
        {
            switch (desc.Type)
            {
                case WpfPropertyType.DependencyProperty:
                    return GetDependencyPropertyValue(depo, desc.Name);
                case WpfPropertyType.InstanceProperty:
                    return GetInstancePropertyValue(depo, desc.Name);
                case WpfPropertyType.XamlProperty:
                    // The XAML string is widened to object so that all four branches share one
                    // result type.
                    return GetXaml(depo, desc.Name).Map(x => (object) x);
                case WpfPropertyType.SyntheticProperty:
                    // This branch goes back through GetSyntheticPropertyValue, so a synthetic
                    // alternative runs the whole source chain again under its own name.
                    return GetSyntheticPropertyValue(depo, desc.Name);
                default:
                    throw new ArgumentException("Invalid enum value.");
            }
        }
    }
}
