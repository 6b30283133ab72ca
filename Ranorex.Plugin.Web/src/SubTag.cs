using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;sub&gt;.</summary>
	public class SubTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SubTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SubTag(Ranorex.Core.Element element)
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
			get { return new string[] {"subtag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SubTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SubTag(string path) 
		{
			return SubTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SubTag"/> type for
		/// the given path.</summary>
		public static SubTag FromPath(string path) 
		{
			return new SubTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SubTag"/> type for
		/// the given element.</summary>
		public static implicit operator SubTag(Ranorex.Core.Element element) 
		{
			return SubTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SubTag"/> type for
		/// the given element.</summary>
		public static SubTag FromElement(Ranorex.Core.Element element) 
		{
			return new SubTag(element);
		} 
	}
} // namespace Ranorex
