/*
 * Builds an identifier-style label for a repository element. The label built from the live element
 * or snapshot wins if it is not generic. Otherwise attributes are tried in priority order:
 * AutomationId, Name, DataContext, then that label, taking only non-generic values. Next come
 * class, control type and framework id, where generic values are accepted. "Item" is the last
 * resort.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Core.Repository
{
	internal static class RepositoryItemNameResolver
	{
		/// <summary>
		/// Matched case-insensitively against converted identifiers, so a label reducing to
		/// "Window" is rejected in the first pass yet may still come back from the generic pass.
		/// </summary>
		public static readonly HashSet<string> GenericNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"client",
			"container",
			"control",
			"element",
			"item",
			"pane",
			"panel",
			"panelitem",
			"someelement",
			"unknown",
			"window"
		};

		internal static string ResolveIdentifierLabel(ElementInfo info)
		{
			var element = info?.LiveElementOrSnapshot ?? info?.Element;
			var fallbackLabel = element != null ? StringTools.BuildElementLabel(element, true) : string.Empty;
			if (IsUsable(fallbackLabel))
			{
				return fallbackLabel;
			}

			// With no element a null getter is passed, every attribute reads as empty, and the
			// result becomes "Item".
			return ResolveIdentifierLabel(element != null ? element.GetAttributeValue : (Func<string, object>)null, fallbackLabel);
		}

		internal static string ResolveIdentifierLabel(Func<string, object> getAttributeValue, string fallbackLabel)
		{
			var meaningfulCandidates = new[]
			{
				GetText(getAttributeValue, "AutomationId", "automationid"),
				GetText(getAttributeValue, "Name", "name"),
				GetText(getAttributeValue, "DataContext", "datacontext"),
				fallbackLabel,
			};

			foreach (var candidate in meaningfulCandidates)
			{
				if (IsUsable(candidate))
				{
					return ToIdentifier(candidate, "Element");
				}
			}

			var genericCandidates = new[]
			{
				GetText(getAttributeValue, "Class", "ClassName", "classname"),
				GetText(getAttributeValue, "ControlType", "controltype", "ControlTypeName", "LocalizedControlType"),
				GetText(getAttributeValue, "FrameworkId", "frameworkid"),
			};

			foreach (var candidate in genericCandidates)
			{
				if (!string.IsNullOrWhiteSpace(candidate))
				{
					return ToIdentifier(candidate, "Element");
				}
			}

			return "Item";
		}

		private static bool IsUsable(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return false;
			}

			var identifier = ToIdentifier(value, "Element");
			// The test runs on the converted identifier, not the raw text, so the value is judged
			// in the form it would be returned.
			return !string.IsNullOrWhiteSpace(identifier) && !GenericNames.Contains(identifier);
		}

		private static string GetText(Func<string, object> getAttributeValue, params string[] names)
		{
			if (getAttributeValue == null)
			{
				return string.Empty;
			}

			foreach (var name in names)
			{
				// Values are trimmed, and a bare "{}" counts as empty; the first non-blank name in
				// the list wins.
				var value = getAttributeValue(name)?.ToString()?.Trim();
				if (!string.IsNullOrWhiteSpace(value) && !value.Equals("{}", StringComparison.Ordinal))
				{
					return value;
				}
			}

			return string.Empty;
		}

		private static string ToIdentifier(string raw, string fallbackPrefix)
		{
			return StringTools.BuildLabelAsIdentifier(raw ?? string.Empty, fallbackPrefix);
		}
	}
}
