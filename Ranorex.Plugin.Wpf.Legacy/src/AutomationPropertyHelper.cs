/*
 * Resolves WPF automation attached properties of a dependency object by a case-insensitive name,
 * and lists them as synthetic property descriptions. GetAutomationPropertyValue maps each prefixed
 * name to the matching AutomationProperties getter. AutomationId carries no prefix and falls back
 * through UIElement.Uid and then FrameworkElement.Name. GetSyntheticProperties advertises the same
 * names, so a name added to one method needs a matching entry in the other.
 */
namespace Ranorex.Plugin.Wpf
{
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using Ranorex.Plugin.Wpf.Common;
using Ranorex.Plugin.Wpf.SWP;

internal static class AutomationPropertyHelper
{
/// <summary>
/// Prepended to every synthetic name except AutomationId, which is exposed under its bare name.
/// </summary>
private readonly static string prefix = "AutomationProperties_";
public static Res<object, WpfError> GetAutomationPropertyValue(
DependencyObject depo,
string name)
{
// Each candidate is lowered too, so "AUTOMATIONPROPERTIES_NAME" and "AutomationProperties_Name"
// both select the Name getter.
var lower = name.ToLower();
if (lower == (prefix + AutomationProperties.AcceleratorKeyProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetAcceleratorKey(depo));
}
else if (lower == (prefix + AutomationProperties.AccessKeyProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetAccessKey(depo));

}
else if (lower == AutomationProperties.AutomationIdProperty.Name.ToLower())
{
// AutomationId is tried first. RequireNonEmptyString turns a null or empty value into an error,
// which lets the next OrElse try Uid and then Name. If all three are empty, the final Or yields a
// null value rather than an error, so an element with no identifier still answers.
return Res<WpfError>.Ok<object>(AutomationProperties.GetAutomationId(depo))
.AndThen(RequireNonEmptyString)
.OrElse(_ =>
{
// Only UIElements carry a Uid; other objects give null, which the next check turns into an error.
var elem = depo as UIElement;
if (elem != null)
{
return Res<WpfError>.Ok<object>(elem.Uid);
}
return WpfResult.From<object>(null);
})
.AndThen(RequireNonEmptyString)
.OrElse(_ =>
{
var elem = depo as FrameworkElement;
if (elem != null)
{
return Res<WpfError>.Ok<object>(elem.Name);
}
return WpfResult.From<object>(null);
})
.AndThen(RequireNonEmptyString)
.Or(WpfResult.From<object>(null));
}
else if (lower == (prefix + AutomationProperties.HelpTextProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetHelpText(depo));
}
else if (lower == (prefix + AutomationProperties.IsColumnHeaderProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetIsColumnHeader(depo));
}
else if (lower == (prefix + AutomationProperties.IsRequiredForFormProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetIsRequiredForForm(depo));
}
else if (lower == (prefix + AutomationProperties.IsRowHeaderProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetIsRowHeader(depo));
}
else if (lower == (prefix + AutomationProperties.ItemStatusProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetItemStatus(depo));
}
else if (lower == (prefix + AutomationProperties.ItemTypeProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetItemType(depo));
}
else if (lower == (prefix + AutomationProperties.LabeledByProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetLabeledBy(depo));
}
else if (lower == (prefix + AutomationProperties.NameProperty.Name).ToLower())
{
return Res<WpfError>.Ok<object>(AutomationProperties.GetName(depo));
}
// Names that match none of the branches return null instead of a result, so callers must check for
// null before using the value.
return null;
}

/// <summary>
/// Accepts only a non-empty string. Anything else, including a non-string value, becomes an
/// UnknownProperty error that drives the fallback chain above.
/// </summary>
private static Res<object, WpfError> RequireNonEmptyString(object aids)
{
if(string.IsNullOrEmpty(aids as string))
{
return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, string.Empty);
}
return WpfResult.From(aids);
}


/// <summary>
/// Yields the descriptions lazily, one per name that GetAutomationPropertyValue recognises, with
/// bool for the header and form flags and UIElement for LabeledBy.
/// </summary>
internal static IEnumerable<WpfPropertyDescription> GetSyntheticProperties()
{
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.AcceleratorKeyProperty.Name,
typeof(string).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.AccessKeyProperty.Name,
typeof(string).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
AutomationProperties.AutomationIdProperty.Name,
typeof(string).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.HelpTextProperty.Name,
typeof(string).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.IsColumnHeaderProperty.Name,
typeof(bool).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.IsRequiredForFormProperty.Name,
typeof(bool).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.IsRowHeaderProperty.Name,
typeof(bool).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.ItemTypeProperty.Name,
typeof(string).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.LabeledByProperty.Name,
typeof(UIElement).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.ItemStatusProperty.Name,
typeof(string).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
yield return
new WpfPropertyDescription(
prefix + AutomationProperties.NameProperty.Name,
typeof(string).ToWpfType(false),
true,
WpfPropertyType.SyntheticProperty);
}
}
}
