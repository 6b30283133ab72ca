using System;
using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;source&gt;.</summary>
	public class SourceTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SourceTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SourceTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>Gets or sets the value of attribute 'media'.</summary>
		public virtual string Media
		{
			get { return GetAttributeValue<string>("media"); }
			set { Element.SetAttributeValue("media", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'sizes'.</summary>
		public virtual string Sizes
		{
			get { return GetAttributeValue<string>("sizes"); }
			set { Element.SetAttributeValue("sizes", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'source'.</summary>
		public virtual string Source
		{
			get { return GetAttributeValue<string>("source"); }
			set { Element.SetAttributeValue("source", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'srcset'.</summary>
		public virtual string SrcSet
		{
			get { return GetAttributeValue<string>("srcset"); }
			set { Element.SetAttributeValue("srcset", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'title'.</summary>
		public virtual string Title
		{
			get { return GetAttributeValue<string>("title"); }
			set { Element.SetAttributeValue("title", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'type'.</summary>
		public virtual string Type
		{
			get { return GetAttributeValue<string>("type"); }
			set { Element.SetAttributeValue("type", value); }
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"sourcetag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SourceTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SourceTag(string path) 
		{
			return SourceTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SourceTag"/> type for
		/// the given path.</summary>
		public static SourceTag FromPath(string path) 
		{
			return new SourceTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SourceTag"/> type for
		/// the given element.</summary>
		public static implicit operator SourceTag(Ranorex.Core.Element element) 
		{
			return SourceTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SourceTag"/> type for
		/// the given element.</summary>
		public static SourceTag FromElement(Ranorex.Core.Element element) 
		{
			return new SourceTag(element);
		} 
	}
} // namespace Ranorex
