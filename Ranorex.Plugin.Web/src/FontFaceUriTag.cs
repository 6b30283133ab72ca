using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FontFaceUriTag".
	/// </summary>
	///<remarks>A child element of the font-face-src element for SVG. It contains a link to a location where a required font is located.</remarks>
	[AdapterFor("Web", Category="Metadata Elements", Path="fontfaceuri", TypeName="FontFaceUriTag")]
	public class FontFaceUriTag : Adapter
	{
		/// <summary>
		/// Creates a new FontFaceUriTag.
		/// </summary>
		protected FontFaceUriTag()
		{
		}
		/// <summary>
		/// Creates a new FontFaceUriTag.
		/// </summary>
		public FontFaceUriTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fontfaceuritag", the TypeName in lower case, not the Path
				// value "fontfaceuri". A new array is made on each read.
				return new string[] { "fontfaceuritag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FontFaceUriTag" />.
		/// </summary>
		public static implicit operator FontFaceUriTag(string path)
		{
			// The conversion resolves the path immediately, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FontFaceUriTag" />.
		/// </summary>
		public static FontFaceUriTag FromPath(string path)
		{
			// There is no path check here. Null or unknown paths are left to Element.FromPath.
			return new FontFaceUriTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceUriTag" />.
		/// </summary>
		public static implicit operator FontFaceUriTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceUriTag" />.
		/// </summary>
		public static FontFaceUriTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FontFaceUriTag(element);
		}
		#endregion
	}
}
