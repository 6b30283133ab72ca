using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;tbody&gt;.</summary>
	public class TBodyTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected TBodyTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public TBodyTag(Ranorex.Core.Element element)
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
			get { return new string[] {"tbodytag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="TBodyTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator TBodyTag(string path) 
		{
			return TBodyTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="TBodyTag"/> type for
		/// the given path.</summary>
		public static TBodyTag FromPath(string path) 
		{
			return new TBodyTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="TBodyTag"/> type for
		/// the given element.</summary>
		public static implicit operator TBodyTag(Ranorex.Core.Element element) 
		{
			return TBodyTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="TBodyTag"/> type for
		/// the given element.</summary>
		public static TBodyTag FromElement(Ranorex.Core.Element element) 
		{
			return new TBodyTag(element);
		} 
	}
} // namespace Ranorex
