using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;summary&gt;.</summary>
	public class SummaryTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SummaryTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SummaryTag(Ranorex.Core.Element element)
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
			get { return new string[] {"summarytag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SummaryTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SummaryTag(string path) 
		{
			return SummaryTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SummaryTag"/> type for
		/// the given path.</summary>
		public static SummaryTag FromPath(string path) 
		{
			return new SummaryTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SummaryTag"/> type for
		/// the given element.</summary>
		public static implicit operator SummaryTag(Ranorex.Core.Element element) 
		{
			return SummaryTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SummaryTag"/> type for
		/// the given element.</summary>
		public static SummaryTag FromElement(Ranorex.Core.Element element) 
		{
			return new SummaryTag(element);
		} 
	}
} // namespace Ranorex
