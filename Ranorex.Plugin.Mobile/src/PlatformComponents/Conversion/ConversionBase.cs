/*
 * Reads the id, parent id, class name and screen rectangle out of the property dictionary a device
 * sends for one element, with helpers for platform converters. Platform subclasses map class names
 * to roles through GetRanorexRole and copy attributes to new names through AddRemappedProperty. A
 * missing or null id reads as -1, and an element without a left edge gets an empty rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.PlatformComponents.Conversion
{
	/// <summary>
	/// Reads the id, parent id, class and screen rectangle that every platform sends for an element.
	/// </summary>
	internal abstract class ConversionBase
	{
		/// <summary>
		/// Keys of the property dictionary as the device sends it.
		/// </summary>
		protected const string AttributeId = "Id";
		protected const string AttributeParentId = "ParentId";
		protected const string AttributeRealClass = "RealClass";
		protected const string AttributeKnownControlClass = "KnownControlClass";
		protected const string AttributeLeft = "RectL";
		protected const string AttributeTop = "RectT";
		protected const string AttributeRight = "RectR";
		protected const string AttributeBottom = "RectB";

		/// <summary>
		/// The converter of elements that carry no platform-specific properties (e.g. the app element).
		/// </summary>
		public static readonly IPlatformRanorexConversion GlobalBaseConverter = new AndroidRanorexConversion();

		public static string GetClassName(Dictionary<string, object> properties)
		{
			object value;
			// RealClass wins over PlatformClass. If RealClass is present but not a string, the
			// result is null and PlatformClass is not consulted.
			if (properties.TryGetValue(AttributeRealClass, out value) || properties.TryGetValue("PlatformClass", out value))
			{
				return value as string;
			}
			return null;
		}

		public virtual Rectangle GetElementRectangle(Dictionary<string, object> properties)
		{
			// Only the left key is tested. The other three are read directly.
			if (!properties.ContainsKey(AttributeLeft))
			{
				return Rectangle.Empty;
			}
			int left = ToInt(properties[AttributeLeft]);
			int top = ToInt(properties[AttributeTop]);
			// FromLTRB turns edges into size: RectL 10, RectT 20, RectR 110, RectB 70 give X 10, Y
			// 20, Width 100, Height 50.
			return Rectangle.FromLTRB(left, top, ToInt(properties[AttributeRight]), ToInt(properties[AttributeBottom]));
		}

		public virtual long GetElementId(Dictionary<string, object> properties)
		{
			return GetElementIdInternal(properties, AttributeId);
		}

		public long GetParentId(Dictionary<string, object> properties)
		{
			return GetElementIdInternal(properties, AttributeParentId);
		}

		protected long GetElementIdInternal(Dictionary<string, object> properties, string attributeName)
		{
			object value;
			// Convert.ToInt64 accepts numbers and numeric strings, so "42" and 42 both give 42.
			return properties.TryGetValue(attributeName, out value) && value != null ? Convert.ToInt64(value) : -1;
		}

		protected Role GetRanorexRole(Dictionary<string, object> properties, Dictionary<string, Role> classToRoleMap)
		{
			var className = GetClassName(properties);
			Role role;
			// Returns null rather than Role.Unknown when the class name is missing or absent from
			// the map.
			return className != null && classToRoleMap.TryGetValue(className, out role) ? role : null;
		}

		protected void AddRemappedProperty<T>(string newName, string oldName, ref Dictionary<string, object> properties)
		{
			object value;
			// The new key is always written and the old key stays. With T bool and an old value of
			// "true" as a string, the new value is false.
			properties[newName] = properties.TryGetValue(oldName, out value) && value is T ? value : default(T);
		}

		private static int ToInt(object value)
		{
			return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
