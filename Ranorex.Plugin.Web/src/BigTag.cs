using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Large font. (x)html element: big. Recommended capabilities: bigelement.
	/// </summary>
	public class BigTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected BigTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate BigTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public BigTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// The getter goes through GetAttributeValue and the setter through
				// Element.SetAttributeValue, so an override should handle both.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for bigtag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// This is a single-entry array, "bigtag", allocated anew each time it is read.
			get { return new string[] { "bigtag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new BigTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of BigTag</returns>
		public static implicit operator BigTag(string path) {
			// Assigning a path string here performs the lookup immediately, and exceptions
			// propagate to the assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of BigTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static BigTag FromPath(string path) {
			// Repeated calls repeat the lookup; nothing is stored.
			return new BigTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a BigTag instance from an Element. This does not make a copy, so changing the BigTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this BigTag should represent.</param>
		public static implicit operator BigTag(Element element) {
			// Forwards to FromElement so both Element entry points build the wrapper the same way.
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of BigTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this BigTag should represent.</param>
		public static BigTag FromElement(Element element) {
			return new BigTag(element);
        }
	}
}
