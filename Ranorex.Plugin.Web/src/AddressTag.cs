using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Indicates an address for content. (x)html element: address. Recommended capabilities: addresselement.
	/// </summary>
	public class AddressTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AddressTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AddressTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AddressTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// Read and write use the same literal "title". The two must stay identical, or the
				// property would read one attribute and write another.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for addresstag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The string returned here is "addresstag", the tag name with a "tag" suffix, and a
			// new array is made on each read.
			get { return new string[] { "addresstag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AddressTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AddressTag</returns>
		public static implicit operator AddressTag(string path) {
			// Any exception from the lookup propagates out of this implicit conversion, since
			// nothing here catches it.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AddressTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AddressTag FromPath(string path) {
			return new AddressTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AddressTag instance from an Element. This does not make a copy, so changing the AddressTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AddressTag should represent.</param>
		public static implicit operator AddressTag(Element element) {
			// Every conversion creates a distinct wrapper object over the same Element.
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AddressTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AddressTag should represent.</param>
		public static AddressTag FromElement(Element element) {
			return new AddressTag(element);
        }
	}
}
