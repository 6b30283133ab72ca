using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;s&gt;.</summary>
	public class STag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected STag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public STag(Ranorex.Core.Element element)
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
			get { return new string[] {"stag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="STag"/> type for
		/// the given path string.</summary> 
		public static implicit operator STag(string path) 
		{
			return STag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="STag"/> type for
		/// the given path.</summary>
		public static STag FromPath(string path) 
		{
			return new STag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="STag"/> type for
		/// the given element.</summary>
		public static implicit operator STag(Ranorex.Core.Element element) 
		{
			return STag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="STag"/> type for
		/// the given element.</summary>
		public static STag FromElement(Ranorex.Core.Element element) 
		{
			return new STag(element);
		} 
	}
} // namespace Ranorex
