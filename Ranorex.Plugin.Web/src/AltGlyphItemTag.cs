using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter for alt_glyph_item element. (x)html element: altglyphitem. Recommended capabilities: -.
	/// </summary>
	public class AltGlyphItemTag : Adapter
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AltGlyphItemTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AltGlyphItemTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AltGlyphItemTag(Element element) : base(element) 
        {	
        }
		/// <summary>
		/// Recommended Web Element capabilities for altglyphitemtag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// This class derives from Adapter rather than WebElement and declares no attribute
			// accessors. The capability "altglyphitemtag" is its main distinguishing member.
			get { return new string[] { "altglyphitemtag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AltGlyphItemTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AltGlyphItemTag</returns>
		public static implicit operator AltGlyphItemTag(string path) {
			// A string converted to this type is treated as a path, so the lookup cost is paid at
			// the assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AltGlyphItemTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AltGlyphItemTag FromPath(string path) {
			return new AltGlyphItemTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AltGlyphItemTag instance from an Element. This does not make a copy, so changing the AltGlyphItemTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AltGlyphItemTag should represent.</param>
		public static implicit operator AltGlyphItemTag(Element element) {
			// The operator forwards to FromElement, so both entry points build the wrapper
			// identically.
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AltGlyphItemTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AltGlyphItemTag should represent.</param>
		public static AltGlyphItemTag FromElement(Element element) {
			// Nothing here checks the element; it goes to the Adapter constructor as given.
			return new AltGlyphItemTag(element);
        }
	}
}
