using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Acronym, used to expand meaning of included text. (x)html element: acronym. Recommended capabilities: acronymelement.
	/// </summary>
	public class AcronymTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AcronymTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AcronymTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AcronymTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Optional: text describing the acronym.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// Attribute text comes back as the helper returns it; no trimming or defaulting is
				// done in this class.
				return GetAttributeValue<string>("title");
			}
			set
			{
				// The value goes to the underlying Element unchanged. The getter reads through
				// GetAttributeValue instead, so if one key is edited, keep both keys equal.
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for acronymtag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// Only one capability is listed. A fresh array per read keeps one caller from altering
			// it for others.
			get { return new string[] { "acronymtag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AcronymTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AcronymTag</returns>
		public static implicit operator AcronymTag(string path) {
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AcronymTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AcronymTag FromPath(string path) {
			// The path is resolved on every call, and nothing is cached between calls.
			return new AcronymTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AcronymTag instance from an Element. This does not make a copy, so changing the AcronymTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AcronymTag should represent.</param>
		public static implicit operator AcronymTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AcronymTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AcronymTag should represent.</param>
		public static AcronymTag FromElement(Element element) {
			return new AcronymTag(element);
        }
	}
}
