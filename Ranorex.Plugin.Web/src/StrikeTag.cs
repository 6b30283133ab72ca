using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;strike&gt;.</summary>
	public class StrikeTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected StrikeTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public StrikeTag(Ranorex.Core.Element element)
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
			get { return new string[] {"striketag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="StrikeTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator StrikeTag(string path) 
		{
			return StrikeTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="StrikeTag"/> type for
		/// the given path.</summary>
		public static StrikeTag FromPath(string path) 
		{
			return new StrikeTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="StrikeTag"/> type for
		/// the given element.</summary>
		public static implicit operator StrikeTag(Ranorex.Core.Element element) 
		{
			return StrikeTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="StrikeTag"/> type for
		/// the given element.</summary>
		public static StrikeTag FromElement(Ranorex.Core.Element element) 
		{
			return new StrikeTag(element);
		} 
	}
} // namespace Ranorex
