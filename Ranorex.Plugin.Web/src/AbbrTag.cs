using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Abbriviation, used to expand meaning of included text. (x)html element: abbr. Recommended capabilities: abbrelement.
	/// </summary>
	public class AbbrTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AbbrTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AbbrTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AbbrTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Optional short text describing the abbreviation. The title attribute is optional, but nice. All screenreaders will be able to spell the abbreviation, pronouncing all letters separately, also users unfamiliar with the abbreviation may move the mouse over the element in question in order to read the description in a tooltip.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// The getter reads through the inherited GetAttributeValue helper while the setter
				// writes through Element, so an override has to change both sides to keep the
				// "title" key in step.
				return GetAttributeValue<string>("title");
			}
			set
			{
				// Writes to the shared Element, so every wrapper built over the same Element sees
				// the new title.
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for abbrtag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// A new array is built on each read, so editing the returned array never changes what
			// later reads return.
			get { return new string[] { "abbrtag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AbbrTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AbbrTag</returns>
		public static implicit operator AbbrTag(string path) {
			// Because the conversion is implicit, a plain string assignment already runs an
			// element lookup, and any exception from Element.FromPath is raised at that
			// assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AbbrTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AbbrTag FromPath(string path) {
			return new AbbrTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AbbrTag instance from an Element. This does not make a copy, so changing the AbbrTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AbbrTag should represent.</param>
		public static implicit operator AbbrTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AbbrTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AbbrTag should represent.</param>
		public static AbbrTag FromElement(Element element) {
			return new AbbrTag(element);
        }
	}
}
