using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Base URL. (x)html element: base. Recommended capabilities: baseelement.
	/// </summary>
	public class BaseTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected BaseTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate BaseTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public BaseTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// The URI attribute specifies an absolute URI that establishes a base URI with respect to which relative URI's that appear in the document's head element should be interpretted.
		/// </summary>
		public virtual string Href
		{
			get
			{
				// Nothing here checks that the value is an absolute URI.
				return GetAttributeValue<string>("href");
			}
			set
			{
				Element.SetAttributeValue("href", value);
			}
		}
		/// <summary>
		/// Target window or frame where the resource will be loaded.
		/// </summary>
		public virtual string Target
		{
			get
			{
				// Keywords such as "_self" or "_blank" come back as text only.
				return GetAttributeValue<string>("target");
			}
			set
			{
				Element.SetAttributeValue("target", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for basetag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The capability is "basetag", one entry in a freshly built array on each read.
			get { return new string[] { "basetag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new BaseTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of BaseTag</returns>
		public static implicit operator BaseTag(string path) {
			// A string assigned to a BaseTag is resolved immediately, and any lookup exception
			// reaches the assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of BaseTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static BaseTag FromPath(string path) {
			// No result is cached; each call looks the path up anew.
			return new BaseTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a BaseTag instance from an Element. This does not make a copy, so changing the BaseTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this BaseTag should represent.</param>
		public static implicit operator BaseTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of BaseTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this BaseTag should represent.</param>
		public static BaseTag FromElement(Element element) {
			// A new wrapper is created per call over the caller's Element.
			return new BaseTag(element);
        }
	}
}
