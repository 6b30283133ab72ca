using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;section&gt;.</summary>
	public class SectionTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SectionTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SectionTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>Gets or sets the value of attribute 'cite'.</summary>
		public virtual string Cite
		{
			get { return GetAttributeValue<string>("cite"); }
			set { Element.SetAttributeValue("cite", value); }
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
			get { return new string[] {"sectiontag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SectionTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SectionTag(string path) 
		{
			return SectionTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SectionTag"/> type for
		/// the given path.</summary>
		public static SectionTag FromPath(string path) 
		{
			return new SectionTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SectionTag"/> type for
		/// the given element.</summary>
		public static implicit operator SectionTag(Ranorex.Core.Element element) 
		{
			return SectionTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SectionTag"/> type for
		/// the given element.</summary>
		public static SectionTag FromElement(Ranorex.Core.Element element) 
		{
			return new SectionTag(element);
		} 
	}
} // namespace Ranorex
