using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;span&gt;.</summary>
	public class SpanTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SpanTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SpanTag(Ranorex.Core.Element element)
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
			get { return new string[] {"spantag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SpanTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SpanTag(string path) 
		{
			return SpanTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SpanTag"/> type for
		/// the given path.</summary>
		public static SpanTag FromPath(string path) 
		{
			return new SpanTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SpanTag"/> type for
		/// the given element.</summary>
		public static implicit operator SpanTag(Ranorex.Core.Element element) 
		{
			return SpanTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SpanTag"/> type for
		/// the given element.</summary>
		public static SpanTag FromElement(Ranorex.Core.Element element) 
		{
			return new SpanTag(element);
		} 
	}
} // namespace Ranorex
