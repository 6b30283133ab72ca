using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Aside HTML element. (x)html element: aside. Recommended capabilities: asideelement.
	/// </summary>
	public class AsideTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AsideTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AsideTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AsideTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// Attribute text is returned as the helper provides it; no trimming or default is
				// applied in this class.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for asidetag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// A fresh array per read keeps the capability list from being changed by one caller
			// for others.
			get { return new string[] { "asidetag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AsideTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AsideTag</returns>
		public static implicit operator AsideTag(string path) {
			// The implicit conversion means a plain string assignment performs a lookup, and any
			// exception is raised there.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AsideTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AsideTag FromPath(string path) {
			return new AsideTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AsideTag instance from an Element. This does not make a copy, so changing the AsideTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AsideTag should represent.</param>
		public static implicit operator AsideTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AsideTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AsideTag should represent.</param>
		public static AsideTag FromElement(Element element) {
			// The Element is handed to the base constructor unchanged.
			return new AsideTag(element);
        }
	}
}
