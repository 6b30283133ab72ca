using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;thead&gt;.</summary>
	public class THeadTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected THeadTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public THeadTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>Gets or sets the value of attribute 'align'.</summary>
		public virtual string Align
		{
			get { return GetAttributeValue<string>("align"); }
			set { Element.SetAttributeValue("align", value); }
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
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"theadtag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="THeadTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator THeadTag(string path) 
		{
			return THeadTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="THeadTag"/> type for
		/// the given path.</summary>
		public static THeadTag FromPath(string path) 
		{
			return new THeadTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="THeadTag"/> type for
		/// the given element.</summary>
		public static implicit operator THeadTag(Ranorex.Core.Element element) 
		{
			return THeadTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="THeadTag"/> type for
		/// the given element.</summary>
		public static THeadTag FromElement(Ranorex.Core.Element element) 
		{
			return new THeadTag(element);
		} 
	}
} // namespace Ranorex
