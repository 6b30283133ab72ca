using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Quote. (x)html element: blockquote. Recommended capabilities: blockquoteelement.
	/// </summary>
	public class BlockQuoteTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected BlockQuoteTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate BlockQuoteTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public BlockQuoteTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// URL to source document (explaining the change).
		/// </summary>
		public virtual string Cite
		{
			get
			{
				// Nothing here resolves a relative value or checks that it is a URL.
				return GetAttributeValue<string>("cite");
			}
			set
			{
				// The text goes to the shared Element unchanged, so other wrappers over it see the
				// new cite.
				Element.SetAttributeValue("cite", value);
			}
		}
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for blockquotetag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// "blockquotetag" is the one capability, in an array rebuilt on each read.
			get { return new string[] { "blockquotetag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new BlockQuoteTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of BlockQuoteTag</returns>
		public static implicit operator BlockQuoteTag(string path) {
			// A string assigned to this type is looked up as a path at once, and lookup exceptions
			// reach that assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of BlockQuoteTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static BlockQuoteTag FromPath(string path) {
			return new BlockQuoteTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a BlockQuoteTag instance from an Element. This does not make a copy, so changing the BlockQuoteTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this BlockQuoteTag should represent.</param>
		public static implicit operator BlockQuoteTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of BlockQuoteTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this BlockQuoteTag should represent.</param>
		public static BlockQuoteTag FromElement(Element element) {
			// Each call yields a new wrapper over the same Element.
			return new BlockQuoteTag(element);
        }
	}
}
