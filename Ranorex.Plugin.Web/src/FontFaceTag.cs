using System.Drawing;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FontFaceTag".
	/// </summary>
	///<remarks>It defines a font to be used by the SVG when it renders the text, this should be defined after the Font Element. Each font defined is saved in memory for the duration that the SVG file is on screen</remarks>
	[AdapterFor("Web", Category="Metadata Elements", Path="fontface", TypeName="FontFaceTag")]
	public class FontFaceTag : Adapter
	{
		/// <summary>
		/// Creates a new FontFaceTag.
		/// </summary>
		protected FontFaceTag()
		{
		}
		/// <summary>
		/// Creates a new FontFaceTag.
		/// </summary>
		public FontFaceTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fontfacetag", the TypeName in lower case, not the Path value
				// "fontface". A new array is built on every read.
				return new string[] { "fontfacetag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FontFaceTag" />.
		/// </summary>
		public static implicit operator FontFaceTag(string path)
		{
			// Assigning a string resolves the path at once, so lookup errors are thrown at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FontFaceTag" />.
		/// </summary>
		public static FontFaceTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FontFaceTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceTag" />.
		/// </summary>
		public static implicit operator FontFaceTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontFaceTag" />.
		/// </summary>
		public static FontFaceTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Instances are never reused.
			return new FontFaceTag(element);
		}
		#endregion
	}
}
