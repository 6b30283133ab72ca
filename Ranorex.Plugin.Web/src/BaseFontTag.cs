using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Base font adjustment. (x)html element: basefont. Recommended capabilities: basefontelement.
	/// </summary>
	public class BaseFontTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected BaseFontTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate BaseFontTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public BaseFontTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Depricated. This attribute is has been deprecated; use style sheets instead. . 
		/// </summary>
		public virtual string Color
		{
			get
			{
				// Color is plain text, such as "red" or "#ff0000"; no colour parsing is done.
				return GetAttributeValue<string>("color");
			}
			set
			{
				Element.SetAttributeValue("color", value);
			}
		}
		/// <summary>
		/// Depricated. Comma-separated list of font names.
		/// </summary>
		public virtual string Face
		{
			get
			{
				// This is one string; "Arial,Helvetica" splits on the comma into two font names.
				return GetAttributeValue<string>("face");
			}
			set
			{
				Element.SetAttributeValue("face", value);
			}
		}
		/// <summary>
		/// Depricated. Relative font size between 1 and 7.
		/// </summary>
		public virtual string Size
		{
			get
			{
				// The size is kept as a string, so "3" must be parsed to get 3. The setter does
				// not enforce the 1 to 7 range.
				return GetAttributeValue<string>("size");
			}
			set
			{
				Element.SetAttributeValue("size", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for basefonttag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The array, holding only "basefonttag", is rebuilt on every read.
			get { return new string[] { "basefonttag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new BaseFontTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of BaseFontTag</returns>
		public static implicit operator BaseFontTag(string path) {
			// The implicit conversion resolves the path at assignment, with no exception handling
			// here.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of BaseFontTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static BaseFontTag FromPath(string path) {
			return new BaseFontTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a BaseFontTag instance from an Element. This does not make a copy, so changing the BaseFontTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this BaseFontTag should represent.</param>
		public static implicit operator BaseFontTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of BaseFontTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this BaseFontTag should represent.</param>
		public static BaseFontTag FromElement(Element element) {
			// Each call makes a distinct wrapper around the given Element.
			return new BaseFontTag(element);
        }
	}
}
