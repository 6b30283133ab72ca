using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;textpath&gt;.</summary>
	public class TextPathTag : Adapter
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected TextPathTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public TextPathTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"textpathtag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="TextPathTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator TextPathTag(string path) 
		{
			return TextPathTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="TextPathTag"/> type for
		/// the given path.</summary>
		public static TextPathTag FromPath(string path) 
		{
			return new TextPathTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="TextPathTag"/> type for
		/// the given element.</summary>
		public static implicit operator TextPathTag(Ranorex.Core.Element element) 
		{
			return TextPathTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="TextPathTag"/> type for
		/// the given element.</summary>
		public static TextPathTag FromElement(Ranorex.Core.Element element) 
		{
			return new TextPathTag(element);
		} 
	}
} // namespace Ranorex
