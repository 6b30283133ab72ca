using System;
using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;style&gt;.</summary>
	public class StyleTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected StyleTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public StyleTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>Gets or sets the value of attribute 'media'.</summary>
		public virtual string Media
		{
			get { return GetAttributeValue<string>("media"); }
			set { Element.SetAttributeValue("media", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'scoped'.</summary>
		public virtual string Scoped
		{
			get { return GetAttributeValue<string>("scoped"); }
			set { Element.SetAttributeValue("scoped", value); }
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
			get { return new string[] {"styletag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="StyleTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator StyleTag(string path) 
		{
			return StyleTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="StyleTag"/> type for
		/// the given path.</summary>
		public static StyleTag FromPath(string path) 
		{
			return new StyleTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="StyleTag"/> type for
		/// the given element.</summary>
		public static implicit operator StyleTag(Ranorex.Core.Element element) 
		{
			return StyleTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="StyleTag"/> type for
		/// the given element.</summary>
		public static StyleTag FromElement(Ranorex.Core.Element element) 
		{
			return new StyleTag(element);
		} 
	}
} // namespace Ranorex
