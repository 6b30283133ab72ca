/*
 * Describes one property of type T for a TypeDescriptor-based property grid, with reads and writes
 * sent to getter and setter callbacks instead of the component passed in by the framework. The
 * nested converter, attached through a TypeConverterAttribute, finds this descriptor in its
 * context to supply the drop-down of standard values and to turn typed strings into T through the
 * fromString callback. The owner given at construction only supplies ComponentType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Ranorex.Controls
{
	/// <summary>
	/// Used for displaying the property grid in XGui/RemoteAgent. For an example see: http://www.codeproject.com/KB/grid/PGItemDesp.aspx
	/// </summary>
	/// <typeparam name="T">The PropertyType</typeparam>
	public class SimplePropertyDescriptor<T> : PropertyDescriptor, IStandardValuesDescriptor
	{
		/// <summary>
		/// Always reports standard values as supported and fetches both values and string
		/// conversion from the descriptor found in the context.
		/// </summary>
		private class FakeConverter : TypeConverter
		{
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;
				else
					return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				var strVal = value as string;
				if (strVal != null)
				{
					// Strings go through the descriptor's fromString callback. Other values, or a
					// context without such a descriptor, fall back to the base converter, which
					// throws NotSupportedException for conversions it cannot do.
					var describer = context.PropertyDescriptor as IStandardValuesDescriptor;
					if (describer != null)
					{
						return describer.ConvertFromString(strVal);
					}
				}

				return base.ConvertFrom(context, culture, value);
			}

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				var describer = context.PropertyDescriptor as IStandardValuesDescriptor;
				if (describer != null)
					return new StandardValuesCollection(describer.GetStandardValues());
				else
					return null;
			}
		}

		private readonly object owner;

		public delegate T PropertyGetCallback();

		/// <summary>
		/// The bool returned by this callback is not read by SetValue.
		/// </summary>
		public delegate bool PropertySetCallback(T value);

		public delegate T PropertyFromStringCallback(string stringValue);

		private readonly PropertyGetCallback getter;
		private readonly PropertySetCallback setter;
		private readonly PropertyFromStringCallback fromString;

		/// <summary>
		/// Null only when null is passed explicitly for the params argument; calling with no
		/// standard values gives an empty, non-null list.
		/// </summary>
		private readonly ArrayList standardValues;

		public SimplePropertyDescriptor(object owner,
			string category,
			string displayName,
			string description,
			PropertyGetCallback getter,
			PropertySetCallback setter,
			PropertyFromStringCallback fromString,
			params T[] standardValues)
			: base(displayName,
					 new Attribute[] {
						new CategoryAttribute(category),
						new DescriptionAttribute(description),
						new TypeConverterAttribute(typeof(FakeConverter))
					 })
		{
			this.owner = owner;
			this.getter = getter;
			this.setter = setter;
			this.fromString = fromString;

			if (standardValues != null)
			{
				this.standardValues = new ArrayList();
				foreach (var v in standardValues)
				{
					this.standardValues.Add(v);
				}
			}
		}

		#region PropertyDescriptor members

		public override Type ComponentType
		{
			get { return owner.GetType(); }
		}

		public override bool IsReadOnly
		{
			// Not required
			get { return false; }
		}

		public override Type PropertyType
		{
			get { return typeof(T); }
		}

		public override bool CanResetValue(object component)
		{
			// Not required
			return false;
		}

		public override object GetValue(object component)
		{
			return getter();
		}

		public override void ResetValue(object component)
		{
			// Not required
		}

		public override void SetValue(object component, object value)
		{
			// The cast to T throws InvalidCastException when the grid hands over a value of
			// another type.
			setter((T)value);
		}

		public override bool ShouldSerializeValue(object component)
		{
			// Not required
			return false;
		}

		public ArrayList GetStandardValues()
		{
			return this.standardValues;
		}

		public object ConvertFromString(string val)
		{
			return this.fromString(val);
		}

		#endregion PropertyDescriptor members

		#region IStandardValuesDescriptor members

		/// <summary>
		/// True for an empty list too; only a null list counts as having no standard values.
		/// </summary>
		public bool HasStandardValues()
		{
			return this.standardValues != null;
		}

		#endregion
	}
}
