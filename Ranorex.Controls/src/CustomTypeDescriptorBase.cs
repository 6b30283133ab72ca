using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ranorex.Controls
{
	/// <summary>
	/// A CustomTypeDescriptor that provides support for nullable types in the PropertyGrid,
	/// by making the NullablePropertyDescriptor type descriptors only if the nullable type's
	/// NullableConverter has no PropertyDescriptor.
	/// This is then expanded with a subclass, on which it can be linked to a custom
	/// extractor for custom properties.
	/// </summary>
	public abstract class CustomTypeDescriptorBase: CustomTypeDescriptor
	{
		/// <summary>
		/// This method is called to get the final PropertyDescriptorCollection.
		/// </summary>
		/// <param name="defaultProperties">The default properties.</param>
		/// <returns>The final PropertyDescriptorCollection, after any modifications from SpecialOptionsTypeDescriptor.</returns>
		public abstract PropertyDescriptorCollection GetProperties(PropertyDescriptorCollection defaultProperties);
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Ranorex.Controls.CustomTypeDescriptorBase"/> class.
		/// </summary>
		/// <param name="parent">The ICustomTypeDescriptor this one is based on.</param>
		protected CustomTypeDescriptorBase(ICustomTypeDescriptor parent):base(parent)
		{
		}

		/// <summary>
		/// Returns a collection of custom attributes for this instance of a component.
		/// </summary>
		/// <returns>A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"/> containing the property descriptions for
		/// the component instance. Returns <see cref="F:System.ComponentModel.PropertyDescriptorCollection.Empty"/> if there are no
		/// properties.</returns>
		public override PropertyDescriptorCollection GetProperties()
		{
			// This overload passes the base properties on unchanged; the nullable wrapping below
			// applies only to the attribute-filtered overload.
			return GetProperties(base.GetProperties());
		}

		/// <summary>
		/// Returns a filtered collection of custom attributes for this instance of a component.
		/// </summary>
		/// <param name="attributes">An array of type <see cref="T:System.Attribute"/> that is used as a filter.</param>
		/// <returns>A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"/> containing the property descriptions for
		/// the component instance that match the given attributes. Returns
		/// <see cref="F:System.ComponentModel.PropertyDescriptorCollection.Empty"/> if there are no properties.</returns>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = base.GetProperties(attributes);
			List<PropertyDescriptor> pdList = new List<PropertyDescriptor>();
			foreach(PropertyDescriptor pd in properties) {
				// Properties with a NullableConverter are wrapped in NullablePropertyDescriptor;
				// the rest pass through, and the order is kept.
				if(pd.Converter is NullableConverter) {
					pdList.Add(new NullablePropertyDescriptor(pd));
				}
				else {
					pdList.Add(pd);
				}
			}
			// Both overloads end in the abstract GetProperties, so subclasses see every collection
			// before it is returned.
			return GetProperties(new PropertyDescriptorCollection(pdList.ToArray()));
		}
	}
}
