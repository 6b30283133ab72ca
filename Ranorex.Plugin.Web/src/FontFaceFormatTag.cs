using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FontFaceFormatTag".
	/// </summary>
	///<remarks>The font-face-format element is used as a child element of the font-face to define the format used by a specified font in the SVG file.</remarks>
	[AdapterFor("Web", Category="Metadata Elements", Path="fontfaceformat", TypeName="FontFaceFormatTag")]
	public class FontFaceFormatTag : Adapter
	{
		/// <summary>
		/// Creates a new FontFaceFormatTag.
		/// </summary>
		protected FontFaceFormatTag()
		{
		}
		/// <summary>
		/// Creates a new FontFaceFormatTag.
		/// </summary>
		public FontFaceFormatTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fontfaceformattag", the TypeName in lower case. It is not the
				// Path value "fontfaceformat", and a new array is built on each read.
				return new string[] { "fontfaceformattag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FontFaceFormatTag" />.
		/// </summary>
		public static implicit operator FontFaceFormatTag(string path)
		{
			// The conversion resolves the path at once, so any lookup error is thrown at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FontFaceFormatTag" />.
		/// </summary>
		public static FontFaceFormatTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FontFaceFormatTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceFormatTag" />.
		/// </summary>
		public static implicit operator FontFaceFormatTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceFormatTag" />.
		/// </summary>
		public static FontFaceFormatTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FontFaceFormatTag(element);
		}
		#endregion
	}
}
