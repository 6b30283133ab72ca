using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Article HTML element. (x)html element: article. Recommended capabilities: articleelement.
	/// </summary>
	public class ArticleTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected ArticleTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate ArticleTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public ArticleTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// Title reads through the inherited helper and writes through Element, so the
				// "title" key must match on both sides.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for articletag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// There is one capability, "articletag", in an array that is rebuilt on every read.
			get { return new string[] { "articletag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new ArticleTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of ArticleTag</returns>
		public static implicit operator ArticleTag(string path) {
			// A string assigned to an ArticleTag is treated as a path and resolved at once; lookup
			// exceptions are not caught here.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of ArticleTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static ArticleTag FromPath(string path) {
			// Every call looks the path up again.
			return new ArticleTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a ArticleTag instance from an Element. This does not make a copy, so changing the ArticleTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this ArticleTag should represent.</param>
		public static implicit operator ArticleTag(Element element) {
			// Each conversion yields a new wrapper over the caller's Element.
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of ArticleTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this ArticleTag should represent.</param>
		public static ArticleTag FromElement(Element element) {
			return new ArticleTag(element);
        }
	}
}
