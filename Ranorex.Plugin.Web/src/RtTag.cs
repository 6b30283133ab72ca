using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;rt&gt;.</summary>
	public class RtTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected RtTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public RtTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"rttag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="RtTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator RtTag(string path) 
		{
			return RtTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="RtTag"/> type for
		/// the given path.</summary>
		public static RtTag FromPath(string path) 
		{
			return new RtTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="RtTag"/> type for
		/// the given element.</summary>
		public static implicit operator RtTag(Ranorex.Core.Element element) 
		{
			return RtTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="RtTag"/> type for
		/// the given element.</summary>
		public static RtTag FromElement(Ranorex.Core.Element element) 
		{
			return new RtTag(element);
		} 
	}
} // namespace Ranorex
