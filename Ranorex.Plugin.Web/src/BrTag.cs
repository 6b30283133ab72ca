using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Line break. (x)html element: br. Recommended capabilities: brelement.
	/// </summary>
	public class BrTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected BrTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate BrTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public BrTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Control flow of text around floats.
		/// </summary>
		public virtual string Clear
		{
			get
			{
				// Values such as "left", "right", "all" or "none" come back as text; no enum
				// mapping is done.
				return GetAttributeValue<string>("clear");
			}
			set
			{
				// The value is written verbatim; the setter does not restrict it to the known
				// keywords.
				Element.SetAttributeValue("clear", value);
			}
		}
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// Title shares its literal key between getter and setter, so change both together.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for brtag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The capability is "brtag", in a single-entry array that is rebuilt on each read.
			get { return new string[] { "brtag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new BrTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of BrTag</returns>
		public static implicit operator BrTag(string path) {
			// Because the conversion is implicit, a string assignment performs the lookup, and any
			// exception appears there.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of BrTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static BrTag FromPath(string path) {
			return new BrTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a BrTag instance from an Element. This does not make a copy, so changing the BrTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this BrTag should represent.</param>
		public static implicit operator BrTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of BrTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this BrTag should represent.</param>
		public static BrTag FromElement(Element element) {
			return new BrTag(element);
        }
	}
}
