using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// BiDirectional override; used for rendering in a different direction than the default one is rendered with. (x)html element: bdo. Recommended capabilities: bdoelement.
	/// </summary>
	public class BdoTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected BdoTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate BdoTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public BdoTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// Only title is exposed here. Read and write share the literal "title" and must
				// stay matched.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for bdotag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The capability "bdotag" is returned in a new array on each read, so edits to it do
			// not persist.
			get { return new string[] { "bdotag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new BdoTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of BdoTag</returns>
		public static implicit operator BdoTag(string path) {
			// The conversion is implicit, so a string assignment runs the path lookup, and its
			// exceptions are not caught here.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of BdoTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static BdoTag FromPath(string path) {
			// The path is resolved on every call.
			return new BdoTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a BdoTag instance from an Element. This does not make a copy, so changing the BdoTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this BdoTag should represent.</param>
		public static implicit operator BdoTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of BdoTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this BdoTag should represent.</param>
		public static BdoTag FromElement(Element element) {
			// Separate calls produce separate wrappers over one Element.
			return new BdoTag(element);
        }
	}
}
