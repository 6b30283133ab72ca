using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter for alt_glyph element. (x)html element: altglyph. Recommended capabilities: -.
	/// </summary>
	public class AltGlyphTag : Adapter
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AltGlyphTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AltGlyphTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AltGlyphTag(Element element) : base(element) 
        {	
        }
		/// <summary>
		/// Recommended Web Element capabilities for altglyphtag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The array is allocated anew on every read, so a caller cannot change the capability
			// seen by later reads.
			get { return new string[] { "altglyphtag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AltGlyphTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AltGlyphTag</returns>
		public static implicit operator AltGlyphTag(string path) {
			// Exceptions from the path lookup are not caught here and reach the code doing the
			// conversion.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AltGlyphTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AltGlyphTag FromPath(string path) {
			// FromPath returns a new wrapper on every call; no instance is shared between calls.
			return new AltGlyphTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AltGlyphTag instance from an Element. This does not make a copy, so changing the AltGlyphTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AltGlyphTag should represent.</param>
		public static implicit operator AltGlyphTag(Element element) {
			// Converting the same Element twice gives two wrapper objects over one Element.
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AltGlyphTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AltGlyphTag should represent.</param>
		public static AltGlyphTag FromElement(Element element) {
			return new AltGlyphTag(element);
        }
	}
}
