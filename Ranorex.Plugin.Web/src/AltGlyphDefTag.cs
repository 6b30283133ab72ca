using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter for alt_glyph_def element. (x)html element: altglyphdef. Recommended capabilities: -.
	/// </summary>
	public class AltGlyphDefTag : Adapter
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AltGlyphDefTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AltGlyphDefTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AltGlyphDefTag(Element element) : base(element) 
        {	
        }
		/// <summary>
		/// Recommended Web Element capabilities for altglyphdeftag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// This class adds no attribute properties over Adapter, so this capability name and
			// the conversions below are all it contributes.
			get { return new string[] { "altglyphdeftag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AltGlyphDefTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AltGlyphDefTag</returns>
		public static implicit operator AltGlyphDefTag(string path) {
			// The implicit conversion makes a string assignment perform a lookup, and exceptions
			// from Element.FromPath surface there.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AltGlyphDefTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AltGlyphDefTag FromPath(string path) {
			// Each call resolves the path anew; no lookup result is reused.
			return new AltGlyphDefTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AltGlyphDefTag instance from an Element. This does not make a copy, so changing the AltGlyphDefTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AltGlyphDefTag should represent.</param>
		public static implicit operator AltGlyphDefTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AltGlyphDefTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AltGlyphDefTag should represent.</param>
		public static AltGlyphDefTag FromElement(Element element) {
			// Each call makes a separate wrapper around the same Element.
			return new AltGlyphDefTag(element);
        }
	}
}
