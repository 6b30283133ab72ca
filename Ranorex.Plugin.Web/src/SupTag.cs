using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;sup&gt;.</summary>
	public class SupTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SupTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SupTag(Ranorex.Core.Element element)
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
			get { return new string[] {"suptag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SupTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SupTag(string path) 
		{
			return SupTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SupTag"/> type for
		/// the given path.</summary>
		public static SupTag FromPath(string path) 
		{
			return new SupTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SupTag"/> type for
		/// the given element.</summary>
		public static implicit operator SupTag(Ranorex.Core.Element element) 
		{
			return SupTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SupTag"/> type for
		/// the given element.</summary>
		public static SupTag FromElement(Ranorex.Core.Element element) 
		{
			return new SupTag(element);
		} 
	}
} // namespace Ranorex
