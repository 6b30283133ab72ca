/*
 * Exposes each Element's role and capability attributes to the component model as extra properties
 * that a property grid can show and edit. ElementTypeDescriptionProvider sits in front of the
 * provider already registered for Element. For Element-derived types it wraps the standard
 * descriptor in an ElementTypeDescriptor, which appends one ElementAttributePropertyDescriptor per
 * attribute. Those descriptors read and write values on the Element by attribute name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Core
{
	internal class ElementTypeDescriptionProvider : TypeDescriptionProvider
	{
		public sealed class RegisterAttribute : Attribute
		{
			/// <summary>
			/// Runs once, when this attribute type is first used, so applying or reading the
			/// attribute is enough to install the provider.
			/// </summary>
			static RegisterAttribute()
			{
				Register();
			}
		}
		
		private static ElementTypeDescriptionProvider typeDescriptionInstance;
		private static TypeDescriptionProvider originalProvider;
		
		private ElementTypeDescriptionProvider(TypeDescriptionProvider parent) : base(parent)
		{
		}
		
		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// Derived element types get this descriptor too, built on the original provider's
			// descriptor for the requested type and instance.
			if(typeof(Element).IsAssignableFrom(objectType))
				return new ElementTypeDescriptor(instance as Element, base.GetTypeDescriptor(objectType, instance));
			return base.GetTypeDescriptor(objectType, instance);
		}
		
		internal static void Register()
		{
			if(typeDescriptionInstance == null)
			{
				Type t = typeof(Element);
				// The previous provider becomes the parent, so non-Element types and all base
				// descriptors still come from it.
				originalProvider = TypeDescriptor.GetProvider(t);
				typeDescriptionInstance = new ElementTypeDescriptionProvider(originalProvider);
				TypeDescriptor.AddProvider(typeDescriptionInstance, t);
			}
		}
	}
	
	internal class ElementTypeDescriptor : CustomTypeDescriptor
	{
		public const string CATEGORY_GENERAL = "General";
		public const string CATEGORY_LAYOUT = "Layout";
		public const string CATEGORY_CAPABILITIES = "Capabilities";
		
		private readonly Element element;
		
		public ElementTypeDescriptor(Element element, ICustomTypeDescriptor parent) : base(parent)
		{
			this.element = element;
		}
		
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = base.GetProperties(attributes);
			
			// Without an instance, no role or capabilities are known, and the base properties are
			// returned unchanged.
			if(element == null)
				return properties;
			
			// The base collection may be read-only, so it is copied into a new collection that
			// accepts Add.
			var properties2 = new PropertyDescriptor[properties.Count];
			properties.CopyTo(properties2, 0);
			properties = new PropertyDescriptorCollection(properties2);
			
			// Role attributes come before capability attributes, and each group is categorized by
			// its capability's display name.
			AddAttributes(element.Role, properties);
			foreach(var capability in Util.GetStaticAndDynamicCapabilities(element))
				AddAttributes(capability, properties);
			
			return properties;
		}
		
		private static void AddAttributes(Capability capability, PropertyDescriptorCollection properties)
		{
			foreach(var attribute in capability.Attributes.Values)
				properties.Add(new ElementAttributePropertyDescriptor(attribute, capability.DisplayName));
		}
	}
	
	internal class ElementAttributePropertyDescriptor : PropertyDescriptor
	{
		private readonly AttributeDescriptor attribute;
		
		/// <summary>
		/// The grid shows the attribute's display name, while GetValue and SetValue look values up
		/// by attribute.Name.
		/// </summary>
		public ElementAttributePropertyDescriptor(AttributeDescriptor attribute, string category)
			: base(attribute.DisplayName, new Attribute[] { new CategoryAttribute(category), new DescriptionAttribute(attribute.Description) })
		{
			this.attribute = attribute;
		}
		
		public override Type ComponentType { 
			get {
				return typeof(Element);
			}
		}
		
		public override bool IsReadOnly { 
			get {
				return attribute.ReadOnly;
			}
		}
		
		public override Type PropertyType { 
			get {
				return attribute.ValueType;
			}
		}
		
		public override bool CanResetValue(object component)
		{
			return false;
		}
		
		public override object GetValue(object component)
		{
			var element = component as Element;
			// Components that are not Elements yield null here, and SetValue ignores them.
			if(element != null)
				return element.GetAttributeValue(attribute.Name);
			return null;
		}
		
		public override void ResetValue(object component)
		{
		}
		
		public override void SetValue(object component, object value)
		{
			var element = component as Element;
			if(element != null)
				element.SetAttributeValue(attribute.Name, value);
		}
		
		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}
	}
}
