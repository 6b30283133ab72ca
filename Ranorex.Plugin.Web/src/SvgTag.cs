using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;svg&gt;.</summary>
	public class SvgTag : Adapter
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SvgTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SvgTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"svgtag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SvgTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SvgTag(string path) 
		{
			return SvgTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SvgTag"/> type for
		/// the given path.</summary>
		public static SvgTag FromPath(string path) 
		{
			return new SvgTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SvgTag"/> type for
		/// the given element.</summary>
		public static implicit operator SvgTag(Ranorex.Core.Element element) 
		{
			return SvgTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SvgTag"/> type for
		/// the given element.</summary>
		public static SvgTag FromElement(Ranorex.Core.Element element) 
		{
			return new SvgTag(element);
		} 
	}
} // namespace Ranorex
