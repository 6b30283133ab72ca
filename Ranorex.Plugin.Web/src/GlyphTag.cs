using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "GlyphTag".
	/// </summary>
	///<remarks>Glyph tag defines a glyph, defined in svg file, and can be referenced by a glyphRef tag for display</remarks>
	[AdapterFor("Web", Category="Other Structural Elements", Path="glyph", TypeName="GlyphTag")]
	public class GlyphTag : Adapter
	{
		/// <summary>
		/// Creates a new GlyphTag.
		/// </summary>
		protected GlyphTag()
		{
		}
		/// <summary>
		/// Creates a new GlyphTag.
		/// </summary>
		public GlyphTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "glyphtag", the TypeName in lower case, not the Path value
				// "glyph". A new array is made on each read.
				return new string[] { "glyphtag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="GlyphTag" />.
		/// </summary>
		public static implicit operator GlyphTag(string path)
		{
			// Assigning a string resolves the path immediately, so its errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="GlyphTag" />.
		/// </summary>
		public static GlyphTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new GlyphTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="GlyphTag" />.
		/// </summary>
		public static implicit operator GlyphTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="GlyphTag" />.
		/// </summary>
		public static GlyphTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a fresh wrapper. Nothing is cached.
			return new GlyphTag(element);
		}
		#endregion
	}
}
