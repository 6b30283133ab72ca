using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Bold; emphasized. (x)html element: b. Recommended capabilities: belement.
	/// </summary>
	public class BTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected BTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate BTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public BTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// The getter reads through the inherited helper while the setter writes to Element
				// directly, so overrides must treat both.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for btag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// There is one capability, "btag", returned in a fresh array on each read.
			get { return new string[] { "btag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new BTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of BTag</returns>
		public static implicit operator BTag(string path) {
			// A plain string assigned to a BTag variable becomes a path lookup right there.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of BTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static BTag FromPath(string path) {
			// There is no caching: each call performs a new lookup.
			return new BTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a BTag instance from an Element. This does not make a copy, so changing the BTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this BTag should represent.</param>
		public static implicit operator BTag(Element element) {
			// Forwards to FromElement so conversion and explicit creation behave alike.
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of BTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this BTag should represent.</param>
		public static BTag FromElement(Element element) {
			return new BTag(element);
        }
	}
}
