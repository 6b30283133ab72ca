using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FontFaceSrcTag".
	/// </summary>
	///<remarks>The font source for a given font-face. This element contains a list of location records that tell where the required font files can be found.</remarks>
	[AdapterFor("Web", Category="Metadata Elements", Path="fontfacesrc", TypeName="FontFaceSrcTag")]
	public class FontFaceSrcTag : Adapter
	{
		/// <summary>
		/// Creates a new FontFaceSrcTag.
		/// </summary>
		protected FontFaceSrcTag()
		{
		}
		/// <summary>
		/// Creates a new FontFaceSrcTag.
		/// </summary>
		public FontFaceSrcTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fontfacesrctag", the TypeName in lower case, not the Path
				// value "fontfacesrc". A new array is built on every read.
				return new string[] { "fontfacesrctag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FontFaceSrcTag" />.
		/// </summary>
		public static implicit operator FontFaceSrcTag(string path)
		{
			// The path lookup runs during the conversion, so its errors surface at the assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FontFaceSrcTag" />.
		/// </summary>
		public static FontFaceSrcTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FontFaceSrcTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceSrcTag" />.
		/// </summary>
		public static implicit operator FontFaceSrcTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceSrcTag" />.
		/// </summary>
		public static FontFaceSrcTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FontFaceSrcTag(element);
		}
		#endregion
	}
}
