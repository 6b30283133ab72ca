/*
 * Builds a role from data instead of a subclass. The role value, a table of attribute-name
 * translations and a table of fixed attribute values are passed in, and either table may be null.
 * Fixed values override the element's own values on read and refuse writes. Names found in neither
 * table fall through to the base role.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	sealed class WpfConfigurable : WpfRole
	{
		readonly Role role;
		readonly IDictionary<CaseInsensitiveString, String> attributeTranslations;
		readonly IDictionary<CaseInsensitiveString, Object> attributeValues;

		public WpfConfigurable(Role role, IDictionary<CaseInsensitiveString, String> attributeTranslations, IDictionary<CaseInsensitiveString, Object> attributeValues)
		{
			this.role = role;
			this.attributeTranslations = attributeTranslations;
			this.attributeValues = attributeValues;
		}

		public override Role Role {
			get { return role; }
		}

		public override object GetAttributeValue(WpfFlavorElement element, String name)
		{
			// With a null dictionary the ?. yields null, and null == true is false, so a missing
			// table counts as no match.
			if (attributeValues?.TryGetValue(name, out var value) == true) {
				return value;
			}
			return base.GetAttributeValue(element, name);
		}

		public override void SetAttributeValue(WpfFlavorElement element, String name, Object value)
		{
			if (attributeValues?.ContainsKey(name) == true) {
				// Any name with a fixed value is read-only, even if the element itself would allow
				// the write.
				throw new InvalidOperationException($"Cannot set read-only attribute {name}.");
			}
			base.SetAttributeValue(element, name, value);
		}

		internal override String TranslateAttributeName(String roleAttributeName)
		{
			if (attributeTranslations?.TryGetValue(roleAttributeName, out var name) == true) {
				return name;
			}
			return base.TranslateAttributeName(roleAttributeName);
		}
	}
}
