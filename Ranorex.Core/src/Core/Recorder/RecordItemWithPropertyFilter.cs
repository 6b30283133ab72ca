using System;
using System.ComponentModel;
using System.Linq;

using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// A record item that is able to filter properties from being exposed to the property grid.
	/// </summary>
	public abstract class RecordItemWithPropertyFilter : ElementRecordItem, ICustomTypeDescriptor
	{
		#region Constructor

		internal RecordItemWithPropertyFilter( XmlNode node, RecordTable owner )
			: base( node, owner )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RecordItemWithPropertyFilter"/> class
		/// </summary>
		/// <param name="time">Time of recorded element</param>
		/// <param name="info">Element which is recorded</param>
		/// <param name="comment">Comment</param>
		/// <param name="owner">Record table that contains the record item</param>
		/// <param name="screenshotName">Screenshot file name</param>
		/// <param name="selectionRectangle">The element selection relative to the parent or screen</param>
		protected RecordItemWithPropertyFilter(
			Duration time,
			ElementInfo info,
			string comment,
			RecordTable owner,
			string screenshotName = null,
			System.Drawing.Rectangle selectionRectangle = default(System.Drawing.Rectangle) ) :
			base( time, info, comment, owner, screenshotName, selectionRectangle )
		{
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="elementRecordItem">Item with same property values</param>
		protected RecordItemWithPropertyFilter( ElementRecordItem elementRecordItem ) :
			base( elementRecordItem )
		{
		}

		#endregion

		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes( this, true );
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName( this, true );
		}

		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName( this, true );
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter( this, true );
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent( this, true );
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty( this, true );
		}

		object ICustomTypeDescriptor.GetEditor( Type editorBaseType )
		{
			return TypeDescriptor.GetEditor( this, editorBaseType, true );
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents( Attribute[] attributes )
		{
			return TypeDescriptor.GetEvents( this, attributes, true );
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents( this, true );
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties( Attribute[] attributes )
		{
			return GetValidPropertyDescriptors(
				TypeDescriptor.GetProperties( this, attributes, true ) );
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return GetValidPropertyDescriptors( TypeDescriptor.GetProperties( this, true ) );
		}

		object ICustomTypeDescriptor.GetPropertyOwner( PropertyDescriptor pd )
		{
			return this;
		}

		/// <summary>
		/// Returns the filter expressions selecting the <see cref="PropertyDescriptor"/>s that are hidden from the property grid.
		/// </summary>
		/// <returns>Filter definition for the <see cref="PropertyDescriptorCollection"/></returns>
		protected abstract Func<PropertyDescriptor, bool>[] GetPropertyFilterExpressions();

		/// <summary>
		/// Converts list of filter expressions back to array variables.
		/// </summary>
		/// <param name="filterExpressions">The filter expressions to return as array.</param>
		/// <returns>The array version of the filter expressions.</returns>
		protected static Func<PropertyDescriptor, bool>[] ToArray(
			params Func<PropertyDescriptor, bool>[] filterExpressions )
		{
			return filterExpressions;
		}

		#region Helper methods

		private static bool ExpressionsApply( PropertyDescriptor prop,
			Func<PropertyDescriptor, bool>[] filterExpressions )
		{
			return filterExpressions.Any( e => e( prop ) );
		}

		private PropertyDescriptorCollection GetValidPropertyDescriptors(
			PropertyDescriptorCollection properties )
		{
			return FilterProperties( properties, GetPropertyFilterExpressions() );
		}

		/// <summary>
		/// Filters out the properties matched by any of the filter expressions.
		/// </summary>
		/// <param name="properties">The list of all properties</param>
		/// <param name="filterExpressions">The filter expressions to apply now.</param>
		/// <returns>The filtered properties.</returns>
		private PropertyDescriptorCollection FilterProperties(
			PropertyDescriptorCollection properties,
			params Func<PropertyDescriptor, bool>[] filterExpressions )
		{
			return new PropertyDescriptorCollection(
				properties
					.Cast<PropertyDescriptor>()
					.Where( p => !ExpressionsApply( p, filterExpressions ) )
					.ToArray() );
		}

		#endregion Helper methods
	}
}
