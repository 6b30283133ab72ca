using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Audio element. (x)html element: audio. Recommended capabilities: audioelement.
	/// </summary>
	public class AudioTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AudioTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AudioTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AudioTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// The value is raw text, not a bool. In HTML, autoplay is on whenever the attribute is
		/// present, whatever its text.
		/// </summary>
		public virtual string Autoplay
		{
			get
			{
				return GetAttributeValue<string>("autoplay");
			}
			set
			{
				Element.SetAttributeValue("autoplay", value);
			}
		}
		/// <summary>
		/// Describes whether of not the audio launcher controls should be visible on the document.
		/// </summary>
		public virtual string Controls
		{
			get
			{
				// As with Autoplay, presence rather than the text turns controls on in HTML.
				return GetAttributeValue<string>("controls");
			}
			set
			{
				Element.SetAttributeValue("controls", value);
			}
		}
		/// <summary>
		/// Whether the audio starts over when it reaches the end.
		/// </summary>
		public virtual string Loop
		{
			get
			{
				// This is a boolean attribute in HTML, but this property only exposes its text.
				return GetAttributeValue<string>("loop");
			}
			set
			{
				Element.SetAttributeValue("loop", value);
			}
		}
		/// <summary>
		/// A hint to the browser about the desired settings for preloading the media resource before playing.
		/// </summary>
		public virtual string Preload
		{
			get
			{
				// HTML defines "none", "metadata" and "auto", but the setter passes any string
				// through unchecked.
				return GetAttributeValue<string>("preload");
			}
			set
			{
				Element.SetAttributeValue("preload", value);
			}
		}
		/// <summary>
		/// The URL path to the audio resource.
		/// </summary>
		public virtual string Src
		{
			get
			{
				// Nothing here resolves a relative path or checks that the value is a URL.
				return GetAttributeValue<string>("src");
			}
			set
			{
				Element.SetAttributeValue("src", value);
			}
		}
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for audiotag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The capability list is a new single-entry array, "audiotag", on every read.
			get { return new string[] { "audiotag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AudioTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AudioTag</returns>
		public static implicit operator AudioTag(string path) {
			// A string assigned to an AudioTag is resolved as a path immediately, and lookup
			// exceptions propagate from the assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AudioTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AudioTag FromPath(string path) {
			return new AudioTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AudioTag instance from an Element. This does not make a copy, so changing the AudioTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AudioTag should represent.</param>
		public static implicit operator AudioTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AudioTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AudioTag should represent.</param>
		public static AudioTag FromElement(Element element) {
			return new AudioTag(element);
        }
	}
}
