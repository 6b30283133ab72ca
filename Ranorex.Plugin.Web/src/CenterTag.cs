using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Centered text. (x)html element: center. Recommended capabilities: -.
	/// </summary>
	public class CenterTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected CenterTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate CenterTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public CenterTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// The value is read through the inherited helper and written through Element, so
				// an override must change both to stay consistent.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for centertag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The code returns "centertag" as the capability, in a new array on every read.
			get { return new string[] { "centertag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new CenterTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of CenterTag</returns>
		public static implicit operator CenterTag(string path) {
			// A path string assigned to a CenterTag is resolved immediately, and exceptions from
			// the lookup reach the assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of CenterTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static CenterTag FromPath(string path) {
			// The lookup runs again on each call; nothing is cached.
			return new CenterTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a CenterTag instance from an Element. This does not make a copy, so changing the CenterTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this CenterTag should represent.</param>
		public static implicit operator CenterTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of CenterTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this CenterTag should represent.</param>
		public static CenterTag FromElement(Element element) {
			// The given Element is passed to the base constructor as is.
			return new CenterTag(element);
        }
	}
}
