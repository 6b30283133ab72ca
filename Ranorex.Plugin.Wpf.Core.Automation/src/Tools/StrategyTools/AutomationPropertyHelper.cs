/*
 * Maps a property name, compared case-insensitively, to the matching WPF AutomationProperties
 * attached value of an element. GetSyntheticProperties lists the same names as synthetic property
 * descriptions, so any name offered there resolves here. Every name except AutomationId carries
 * the prefix below. GetAutomationPropertyValue returns null rather than an error for a name it
 * does not handle, letting callers tell "not mine" apart from a failed read. AutomationId alone
 * falls back through other identifiers when empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.StrategyTools
{
	internal static class AutomationPropertyHelper
	{
		/// <summary>
		/// Turns any value that is not a non-empty string into an UnknownProperty error with an
		/// empty name, which is what triggers each OrElse fallback below; a non-empty string passes
		/// through unchanged.
		/// </summary>
		private static Res<object, WpfError> RequireNonEmptyString(object aids) => string.IsNullOrEmpty(aids as string) ? WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, string.Empty) : WpfResult.From(aids);
		
		/// <summary>
		/// Prepended to every synthetic name except AutomationId; both methods build names the same
		/// way, so a change here must keep them in step.
		/// </summary>
		private const string prefix = "AutomationProperties_";
		
		public static Res<object, WpfError> GetAutomationPropertyValue(DependencyObject depo, string name)
		{
			// Both sides are lowered, so "automationproperties_helptext" and
			// "AutomationProperties_HelpText" match alike.
			var lowered = name.ToLower();

			if (lowered == (prefix + AutomationProperties.AcceleratorKeyProperty.Name).ToLower()) {
				return Res<WpfError>.Ok<object>(AutomationProperties.GetAcceleratorKey(depo));
			}

			if (lowered == (prefix + AutomationProperties.AccessKeyProperty.Name).ToLower()) {
				return Res<WpfError>.Ok<object>(AutomationProperties.GetAccessKey(depo));
			}

			// Matched without the prefix. The chain tries AutomationId, then UIElement.Uid, then
			// FrameworkElement.Name, taking the first non-empty string, else a null value.
			// Example: an empty AutomationId, an empty Uid and the Name "okButton" yield
			// "okButton". An element that is not a UIElement yields null at that step, which fails
			// the string check and moves on.
			if (lowered == AutomationProperties.AutomationIdProperty.Name.ToLower()) {
				return	Res<WpfError>.Ok<object>(AutomationProperties.GetAutomationId(depo))
					.AndThen(RequireNonEmptyString)
					.OrElse(_ => depo is UIElement x 
							? Res<WpfError>.Ok<object>(x.Uid)
							: WpfResult.From<object>(null))
					.AndThen(RequireNonEmptyString)
					.OrElse(_ => depo is FrameworkElement x 
							? Res<WpfError>.Ok<object>(x.Name)
							: WpfResult.From<object>(null))
					.AndThen(RequireNonEmptyString)
					.Or(WpfResult.From<object>(null));
			}

			if (lowered == (prefix + AutomationProperties.HelpTextProperty.Name).ToLower()) {
				return Res<WpfError>.Ok<object>(AutomationProperties.GetHelpText(depo));
			}

			if (lowered == (prefix + AutomationProperties.IsColumnHeaderProperty.Name).ToLower()) {
				return Res<WpfError>.Ok<object>(AutomationProperties.GetIsColumnHeader(depo));
			}

			if (lowered == (prefix + AutomationProperties.IsRequiredForFormProperty.Name).ToLower()) {
				return Res<WpfError>.Ok<object>(AutomationProperties.GetIsRequiredForForm(depo));
			}

			if (lowered == (prefix + AutomationProperties.IsRowHeaderProperty.Name).ToLower()) {
				return Res<WpfError>.Ok<object>(AutomationProperties.GetIsRowHeader(depo));
			}

			if (lowered == (prefix + AutomationProperties.ItemStatusProperty.Name).ToLower()) {
				return Res<WpfError>.Ok<object>(AutomationProperties.GetItemStatus(depo));
			}

			if (lowered == (prefix + AutomationProperties.ItemTypeProperty.Name).ToLower()) {
				return Res<WpfError>.Ok<object>(AutomationProperties.GetItemType(depo));
			}

			if (lowered == (prefix + AutomationProperties.LabeledByProperty.Name).ToLower()) {
				// Yields the labelling element itself, not a string, matching the UIElement type
				// listed for it below.
				return Res<WpfError>.Ok<object>(AutomationProperties.GetLabeledBy(depo));
			}

			if (lowered == (prefix + AutomationProperties.NameProperty.Name).ToLower()) {
				return Res<WpfError>.Ok<object>(AutomationProperties.GetName(depo));
			}

			// Null, not an error result, signals that this helper does not handle the name.
			return null;
		}

		/// <summary>
		/// Yields one description per name handled above, typed to match the getter: bool for the
		/// header and form flags, UIElement for LabeledBy, string otherwise. Adding a property
		/// means adding it here and in GetAutomationPropertyValue.
		/// </summary>
		internal static IEnumerable<WpfPropertyDescription> GetSyntheticProperties()
		{
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.AcceleratorKeyProperty.Name,
				typeof(string).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.AccessKeyProperty.Name,
				typeof(string).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				AutomationProperties.AutomationIdProperty.Name,
				typeof(string).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.HelpTextProperty.Name,
				typeof(string).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.IsColumnHeaderProperty.Name,
				typeof(bool).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.IsRequiredForFormProperty.Name,
				typeof(bool).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.IsRowHeaderProperty.Name,
				typeof(bool).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.ItemTypeProperty.Name,
				typeof(string).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.LabeledByProperty.Name,
				typeof(UIElement).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.ItemStatusProperty.Name,
				typeof(string).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
			yield return new WpfPropertyDescription(
				prefix + AutomationProperties.NameProperty.Name,
				typeof(string).ToWpfType(),
				true,
				WpfPropertyType.SyntheticProperty);
		}
	}
}
