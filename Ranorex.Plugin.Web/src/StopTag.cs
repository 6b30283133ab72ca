using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;stop&gt;.</summary>
	public class StopTag : Adapter
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected StopTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public StopTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"stoptag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="StopTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator StopTag(string path) 
		{
			return StopTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="StopTag"/> type for
		/// the given path.</summary>
		public static StopTag FromPath(string path) 
		{
			return new StopTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="StopTag"/> type for
		/// the given element.</summary>
		public static implicit operator StopTag(Ranorex.Core.Element element) 
		{
			return StopTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="StopTag"/> type for
		/// the given element.</summary>
		public static StopTag FromElement(Ranorex.Core.Element element) 
		{
			return new StopTag(element);
		} 
	}
} // namespace Ranorex
