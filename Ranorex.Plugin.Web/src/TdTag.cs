using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;td&gt;.</summary>
	public class TdTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected TdTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public TdTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>Gets or sets the value of attribute 'abbr'.</summary>
		public virtual string Abbr
		{
			get { return GetAttributeValue<string>("abbr"); }
			set { Element.SetAttributeValue("abbr", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'align'.</summary>
		public virtual string Align
		{
			get { return GetAttributeValue<string>("align"); }
			set { Element.SetAttributeValue("align", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'axis'.</summary>
		public virtual string Axis
		{
			get { return GetAttributeValue<string>("axis"); }
			set { Element.SetAttributeValue("axis", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'colspan'.</summary>
		public virtual string Colspan
		{
			get { return GetAttributeValue<string>("colspan"); }
			set { Element.SetAttributeValue("colspan", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'headrs'.</summary>
		public virtual string Headrs
		{
			get { return GetAttributeValue<string>("headrs"); }
			set { Element.SetAttributeValue("headrs", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'height'.</summary>
		public virtual string Height
		{
			get { return GetAttributeValue<string>("height"); }
			set { Element.SetAttributeValue("height", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'rowspan'.</summary>
		public virtual string Rowspan
		{
			get { return GetAttributeValue<string>("rowspan"); }
			set { Element.SetAttributeValue("rowspan", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'scope'.</summary>
		public virtual string Scope
		{
			get { return GetAttributeValue<string>("scope"); }
			set { Element.SetAttributeValue("scope", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'title'.</summary>
		public virtual string Title
		{
			get { return GetAttributeValue<string>("title"); }
			set { Element.SetAttributeValue("title", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'valign'.</summary>
		public virtual string Valign
		{
			get { return GetAttributeValue<string>("valign"); }
			set { Element.SetAttributeValue("valign", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'width'.</summary>
		public virtual string Width
		{
			get { return GetAttributeValue<string>("width"); }
			set { Element.SetAttributeValue("width", value); }
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"tdtag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="TdTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator TdTag(string path) 
		{
			return TdTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="TdTag"/> type for
		/// the given path.</summary>
		public static TdTag FromPath(string path) 
		{
			return new TdTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="TdTag"/> type for
		/// the given element.</summary>
		public static implicit operator TdTag(Ranorex.Core.Element element) 
		{
			return TdTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="TdTag"/> type for
		/// the given element.</summary>
		public static TdTag FromElement(Ranorex.Core.Element element) 
		{
			return new TdTag(element);
		} 
	}
} // namespace Ranorex
