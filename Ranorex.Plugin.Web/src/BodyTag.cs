using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Document dody. Child of document.html element: body. Should have attribute: [TypeName] = 'HTMLBody'. Recommended capabilities: bodyelement.
	/// </summary>
	public class BodyTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected BodyTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate BodyTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public BodyTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// This reads the body's own title attribute, not the document title.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for bodytag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The array holds only "bodytag" and is recreated on every read.
			get { return new string[] { "bodytag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new BodyTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of BodyTag</returns>
		public static implicit operator BodyTag(string path) {
			// The implicit string conversion means the lookup happens at the assignment, and any
			// exception it throws surfaces there.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of BodyTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static BodyTag FromPath(string path) {
			// The path is resolved again on each call.
			return new BodyTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a BodyTag instance from an Element. This does not make a copy, so changing the BodyTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this BodyTag should represent.</param>
		public static implicit operator BodyTag(Element element) {
			// Delegates to FromElement, keeping one construction path for Element-based wrappers.
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of BodyTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this BodyTag should represent.</param>
		public static BodyTag FromElement(Element element) {
			// Two calls with one Element give two distinct wrapper objects.
			return new BodyTag(element);
        }
	}
}
