using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;switch&gt;.</summary>
	public class SwitchTag : Adapter
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SwitchTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SwitchTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"switchtag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SwitchTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SwitchTag(string path) 
		{
			return SwitchTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SwitchTag"/> type for
		/// the given path.</summary>
		public static SwitchTag FromPath(string path) 
		{
			return new SwitchTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SwitchTag"/> type for
		/// the given element.</summary>
		public static implicit operator SwitchTag(Ranorex.Core.Element element) 
		{
			return SwitchTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SwitchTag"/> type for
		/// the given element.</summary>
		public static SwitchTag FromElement(Ranorex.Core.Element element) 
		{
			return new SwitchTag(element);
		} 
	}
} // namespace Ranorex
