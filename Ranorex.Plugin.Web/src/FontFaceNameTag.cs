using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FontFaceNameTag".
	/// </summary>
	///<remarks>This is a child element of the SVG font-face tag and contains the name of the font-face. It is generally used with font-family to specify what font is to be used.</remarks>
	[AdapterFor("Web", Category="Metadata Elements", Path="fontfacename", TypeName="FontFaceNameTag")]
	public class FontFaceNameTag : Adapter
	{
		/// <summary>
		/// Creates a new FontFaceNameTag.
		/// </summary>
		protected FontFaceNameTag()
		{
		}
		/// <summary>
		/// Creates a new FontFaceNameTag.
		/// </summary>
		public FontFaceNameTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fontfacenametag", the TypeName in lower case, not the Path
				// value "fontfacename". A new array is created on every read.
				return new string[] { "fontfacenametag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FontFaceNameTag" />.
		/// </summary>
		public static implicit operator FontFaceNameTag(string path)
		{
			// Assigning a string resolves the path immediately, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FontFaceNameTag" />.
		/// </summary>
		public static FontFaceNameTag FromPath(string path)
		{
			// There is no check on path here. Null or unknown paths are left to Element.FromPath.
			return new FontFaceNameTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceNameTag" />.
		/// </summary>
		public static implicit operator FontFaceNameTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceNameTag" />.
		/// </summary>
		public static FontFaceNameTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a fresh wrapper. Nothing is cached.
			return new FontFaceNameTag(element);
		}
		#endregion
	}
}
