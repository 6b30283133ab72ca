using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;strong&gt;.</summary>
	public class StrongTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected StrongTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public StrongTag(Ranorex.Core.Element element)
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
			get { return new string[] {"strongtag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="StrongTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator StrongTag(string path) 
		{
			return StrongTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="StrongTag"/> type for
		/// the given path.</summary>
		public static StrongTag FromPath(string path) 
		{
			return new StrongTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="StrongTag"/> type for
		/// the given element.</summary>
		public static implicit operator StrongTag(Ranorex.Core.Element element) 
		{
			return StrongTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="StrongTag"/> type for
		/// the given element.</summary>
		public static StrongTag FromElement(Ranorex.Core.Element element) 
		{
			return new StrongTag(element);
		} 
	}
} // namespace Ranorex
