using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;template&gt;.</summary>
	public class TemplateTag : Adapter
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected TemplateTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public TemplateTag(Ranorex.Core.Element element)
			: base(element)
		{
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
			get { return new string[] {"templatetag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="TemplateTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator TemplateTag(string path) 
		{
			return TemplateTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="TemplateTag"/> type for
		/// the given path.</summary>
		public static TemplateTag FromPath(string path) 
		{
			return new TemplateTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="TemplateTag"/> type for
		/// the given element.</summary>
		public static implicit operator TemplateTag(Ranorex.Core.Element element) 
		{
			return TemplateTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="TemplateTag"/> type for
		/// the given element.</summary>
		public static TemplateTag FromElement(Ranorex.Core.Element element) 
		{
			return new TemplateTag(element);
		} 
	}
} // namespace Ranorex
