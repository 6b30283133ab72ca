using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;symbol&gt;.</summary>
	public class SymbolTag : Adapter
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected SymbolTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public SymbolTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"symboltag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="SymbolTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator SymbolTag(string path) 
		{
			return SymbolTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="SymbolTag"/> type for
		/// the given path.</summary>
		public static SymbolTag FromPath(string path) 
		{
			return new SymbolTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="SymbolTag"/> type for
		/// the given element.</summary>
		public static implicit operator SymbolTag(Ranorex.Core.Element element) 
		{
			return SymbolTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="SymbolTag"/> type for
		/// the given element.</summary>
		public static SymbolTag FromElement(Ranorex.Core.Element element) 
		{
			return new SymbolTag(element);
		} 
	}
} // namespace Ranorex
