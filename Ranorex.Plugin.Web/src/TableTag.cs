using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;table&gt;.</summary>
	public class TableTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected TableTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public TableTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>Gets or sets the value of attribute 'align'.</summary>
		public virtual string Align
		{
			get { return GetAttributeValue<string>("align"); }
			set { Element.SetAttributeValue("align", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'border'.</summary>
		public virtual string Border
		{
			get { return GetAttributeValue<string>("border"); }
			set { Element.SetAttributeValue("border", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'cellpadding'.</summary>
		public virtual string Cellpadding
		{
			get { return GetAttributeValue<string>("cellpadding"); }
			set { Element.SetAttributeValue("cellpadding", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'cellspacing'.</summary>
		public virtual string Cellspacing
		{
			get { return GetAttributeValue<string>("cellspacing"); }
			set { Element.SetAttributeValue("cellspacing", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'frame'.</summary>
		public virtual string Frame
		{
			get { return GetAttributeValue<string>("frame"); }
			set { Element.SetAttributeValue("frame", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'rules'.</summary>
		public virtual string Rules
		{
			get { return GetAttributeValue<string>("rules"); }
			set { Element.SetAttributeValue("rules", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'summary'.</summary>
		public virtual string Summary
		{
			get { return GetAttributeValue<string>("summary"); }
			set { Element.SetAttributeValue("summary", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'title'.</summary>
		public virtual string Title
		{
			get { return GetAttributeValue<string>("title"); }
			set { Element.SetAttributeValue("title", value); }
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
			get { return new string[] {"tabletag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="TableTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator TableTag(string path) 
		{
			return TableTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="TableTag"/> type for
		/// the given path.</summary>
		public static TableTag FromPath(string path) 
		{
			return new TableTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="TableTag"/> type for
		/// the given element.</summary>
		public static implicit operator TableTag(Ranorex.Core.Element element) 
		{
			return TableTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="TableTag"/> type for
		/// the given element.</summary>
		public static TableTag FromElement(Ranorex.Core.Element element) 
		{
			return new TableTag(element);
		} 
	}
} // namespace Ranorex
