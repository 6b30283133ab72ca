using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;small&gt;.</summary>
	public class SmallTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SmallTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SmallTag(Ranorex.Core.Element element)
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
			get { return new string[] {"smalltag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SmallTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SmallTag(string path) 
		{
			return SmallTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SmallTag"/> type for
		/// the given path.</summary>
		public static SmallTag FromPath(string path) 
		{
			return new SmallTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SmallTag"/> type for
		/// the given element.</summary>
		public static implicit operator SmallTag(Ranorex.Core.Element element) 
		{
			return SmallTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SmallTag"/> type for
		/// the given element.</summary>
		public static SmallTag FromElement(Ranorex.Core.Element element) 
		{
			return new SmallTag(element);
		} 
	}
} // namespace Ranorex
