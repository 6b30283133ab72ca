using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "GlyphRefTag".
	/// </summary>
	///<remarks>The glyphref element is used in the altGlyphDef element and references the glyph ID to be used as a replacement to display the character data in the replaced text element</remarks>
	[AdapterFor("Web", Category="Text Content Elements", Path="glyphref", TypeName="GlyphRefTag")]
	public class GlyphRefTag : Adapter
	{
		/// <summary>
		/// Creates a new GlyphRefTag.
		/// </summary>
		protected GlyphRefTag()
		{
		}
		/// <summary>
		/// Creates a new GlyphRefTag.
		/// </summary>
		public GlyphRefTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "glyphreftag", the TypeName in lower case, not the Path value
				// "glyphref". A new array is built on every read.
				return new string[] { "glyphreftag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="GlyphRefTag" />.
		/// </summary>
		public static implicit operator GlyphRefTag(string path)
		{
			// The conversion resolves the path at once, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="GlyphRefTag" />.
		/// </summary>
		public static GlyphRefTag FromPath(string path)
		{
			// There is no check on path here. Null or unknown paths are left to Element.FromPath.
			return new GlyphRefTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="GlyphRefTag" />.
		/// </summary>
		public static implicit operator GlyphRefTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="GlyphRefTag" />.
		/// </summary>
		public static GlyphRefTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new GlyphRefTag(element);
		}
		#endregion
	}
}
