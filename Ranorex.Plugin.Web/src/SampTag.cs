using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;samp&gt;.</summary>
	public class SampTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SampTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SampTag(Ranorex.Core.Element element)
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
			get { return new string[] {"samptag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SampTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SampTag(string path) 
		{
			return SampTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SampTag"/> type for
		/// the given path.</summary>
		public static SampTag FromPath(string path) 
		{
			return new SampTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SampTag"/> type for
		/// the given element.</summary>
		public static implicit operator SampTag(Ranorex.Core.Element element) 
		{
			return SampTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SampTag"/> type for
		/// the given element.</summary>
		public static SampTag FromElement(Ranorex.Core.Element element) 
		{
			return new SampTag(element);
		} 
	}
} // namespace Ranorex
