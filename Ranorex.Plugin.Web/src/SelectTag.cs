using System.Collections.Generic;
using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;select&gt;.</summary>
	public class SelectTag : WebElement
	{
		/// <summary>Gets the pseudo child element <c>SelectBox</c> of the html select.</summary>
		/// <remarks>Accessing this property is useful in cases where the adapter
		/// contains left/right buttons and you need to access the contained
		/// listbox element.</remarks>
		public Container SelectBox
		{
			get
			{
				try
				{
					return FindSingle<Container>(Ranorex.Core.RxPath.Parse("/container[@caption='selectbox']"));
				}
				catch(RanorexException)
				{
					return null;
				}
			}
		}
		 
		/// <summary>Gets all child elements of the html select that are of type <see cref="OptionTag"/>.</summary>
		public IList<OptionTag> Options
		{
			get { return FindChildren<OptionTag>(); }
		} 
		
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SelectTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SelectTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>Gets or sets the value of attribute 'autofocus'.</summary>
		public virtual string AutoFocus
		{
			get { return GetAttributeValue<string>("autofocus"); }
			set { Element.SetAttributeValue("autofocus", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'name'.</summary>
		public virtual string Name
		{
			get { return GetAttributeValue<string>("name"); }
			set { Element.SetAttributeValue("name", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'size'.</summary>
		public virtual string Size
		{
			get { return GetAttributeValue<string>("size"); }
			set { Element.SetAttributeValue("size", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'tabindex'.</summary>
		public virtual string Tabindex
		{
			get { return GetAttributeValue<string>("tabindex"); }
			set { Element.SetAttributeValue("tabindex", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'title'.</summary>
		public virtual string Title
		{
			get { return GetAttributeValue<string>("title"); }
			set { Element.SetAttributeValue("title", value); }
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"selecttag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SelectTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SelectTag(string path) 
		{
			return SelectTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SelectTag"/> type for
		/// the given path.</summary>
		public static SelectTag FromPath(string path) 
		{
			return new SelectTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SelectTag"/> type for
		/// the given element.</summary>
		public static implicit operator SelectTag(Ranorex.Core.Element element) 
		{
			return SelectTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SelectTag"/> type for
		/// the given element.</summary>
		public static SelectTag FromElement(Ranorex.Core.Element element) 
		{
			return new SelectTag(element);
		} 
	}
} // namespace Ranorex
