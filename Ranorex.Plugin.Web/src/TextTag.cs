using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;text&gt;.</summary>
	public class TextTag : Adapter
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected TextTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public TextTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"texttag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="TextTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator TextTag(string path) 
		{
			return TextTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="TextTag"/> type for
		/// the given path.</summary>
		public static TextTag FromPath(string path) 
		{
			return new TextTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="TextTag"/> type for
		/// the given element.</summary>
		public static implicit operator TextTag(Ranorex.Core.Element element) 
		{
			return TextTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="TextTag"/> type for
		/// the given element.</summary>
		public static TextTag FromElement(Ranorex.Core.Element element) 
		{
			return new TextTag(element);
		} 
	}
} // namespace Ranorex
