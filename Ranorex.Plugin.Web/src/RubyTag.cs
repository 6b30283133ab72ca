using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;ruby&gt;.</summary>
	public class RubyTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected RubyTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public RubyTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"rubytag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="RubyTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator RubyTag(string path) 
		{
			return RubyTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="RubyTag"/> type for
		/// the given path.</summary>
		public static RubyTag FromPath(string path) 
		{
			return new RubyTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="RubyTag"/> type for
		/// the given element.</summary>
		public static implicit operator RubyTag(Ranorex.Core.Element element) 
		{
			return RubyTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="RubyTag"/> type for
		/// the given element.</summary>
		public static RubyTag FromElement(Ranorex.Core.Element element) 
		{
			return new RubyTag(element);
		} 
	}
} // namespace Ranorex
