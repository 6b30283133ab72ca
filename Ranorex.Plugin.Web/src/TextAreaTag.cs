using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;textarea&gt;.</summary>
	public class TextAreaTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected TextAreaTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public TextAreaTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>Gets or sets the value of attribute 'autofocus'.</summary>
		public virtual string AutoFocus
		{
			get { return GetAttributeValue<string>("autofocus"); }
			set { Element.SetAttributeValue("autofocus", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'cols'.</summary>
		public virtual string Cols
		{
			get { return GetAttributeValue<string>("cols"); }
			set { Element.SetAttributeValue("cols", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'maxlength'.</summary>
		public virtual string MaxLength
		{
			get { return GetAttributeValue<string>("maxlength"); }
			set { Element.SetAttributeValue("maxlength", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'name'.</summary>
		public virtual string Name
		{
			get { return GetAttributeValue<string>("name"); }
			set { Element.SetAttributeValue("name", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'placeholder'.</summary>
		public virtual string Placeholder
		{
			get { return GetAttributeValue<string>("placeholder"); }
			set { Element.SetAttributeValue("placeholder", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'required'.</summary>
		public virtual string Required
		{
			get { return GetAttributeValue<string>("required"); }
			set { Element.SetAttributeValue("required", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'rows'.</summary>
		public virtual string Rows
		{
			get { return GetAttributeValue<string>("rows"); }
			set { Element.SetAttributeValue("rows", value); }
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
		
		/// <summary>Gets or sets the value of attribute 'wrap'.</summary>
		public virtual string Wrap
		{
			get { return GetAttributeValue<string>("wrap"); }
			set { Element.SetAttributeValue("wrap", value); }
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"textareatag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="TextAreaTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator TextAreaTag(string path) 
		{
			return TextAreaTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="TextAreaTag"/> type for
		/// the given path.</summary>
		public static TextAreaTag FromPath(string path) 
		{
			return new TextAreaTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="TextAreaTag"/> type for
		/// the given element.</summary>
		public static implicit operator TextAreaTag(Ranorex.Core.Element element) 
		{
			return TextAreaTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="TextAreaTag"/> type for
		/// the given element.</summary>
		public static TextAreaTag FromElement(Ranorex.Core.Element element) 
		{
			return new TextAreaTag(element);
		} 
	}
} // namespace Ranorex
