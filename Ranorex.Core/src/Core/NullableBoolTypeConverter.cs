/*
 * Converts nullable booleans for the component model. It shows null as "Default" and turns the
 * text "default", in any case and with surrounding spaces, back into null; all other values go to
 * NullableConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ranorex.Core
{
	public class NullableBoolTypeConverter : NullableConverter
	{
		private StandardValuesCollection standardValues;
		
		public NullableBoolTypeConverter() : base(typeof(bool?))
		{
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if(value is string)
			{
				object nullObject = null;
				switch(((string)value).Trim().ToLowerInvariant())
				{
					case "default":
						return nullObject;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if(destinationType == typeof(string))
			{
				// An empty ToString result is also shown as "Default".
				if(value == null || value.ToString() == "")
					return "Default";
			}
			
			return base.ConvertTo(context, culture, value, destinationType);
		}
		
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Filled on the first call and reused, so later contexts get the same collection.
			if(standardValues == null)
				standardValues = base.GetStandardValues(context);
			return standardValues;
		}

	}
}
