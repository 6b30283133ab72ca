using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;set&gt;.</summary>
	public class SetTag : Adapter
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SetTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SetTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"settag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SetTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SetTag(string path) 
		{
			return SetTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SetTag"/> type for
		/// the given path.</summary>
		public static SetTag FromPath(string path) 
		{
			return new SetTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SetTag"/> type for
		/// the given element.</summary>
		public static implicit operator SetTag(Ranorex.Core.Element element) 
		{
			return SetTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SetTag"/> type for
		/// the given element.</summary>
		public static SetTag FromElement(Ranorex.Core.Element element) 
		{
			return new SetTag(element);
		} 
	}
} // namespace Ranorex
