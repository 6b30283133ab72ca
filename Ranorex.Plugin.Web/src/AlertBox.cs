using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Alert box used for default AlertElementFactory. Recommended capabilities: alertboxelement.
	/// </summary>
	public class AlertBox : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AlertBox()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AlertBox based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AlertBox(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// Title is read as a string; this wrapper does no typed conversion.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for alertbox
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// Unlike the tag wrappers, the capability here is "alertbox" with no "tag" suffix. The
			// array is rebuilt on each read.
			get { return new string[] { "alertbox" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AlertBox instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AlertBox</returns>
		public static implicit operator AlertBox(string path) {
			// A string assigned to an AlertBox variable is treated as a path and looked up
			// immediately through FromPath.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AlertBox from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AlertBox FromPath(string path) {
			return new AlertBox(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AlertBox instance from an Element. This does not make a copy, so changing the AlertBox will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AlertBox should represent.</param>
		public static implicit operator AlertBox(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AlertBox based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AlertBox should represent.</param>
		public static AlertBox FromElement(Element element) {
			// The constructor receives the caller's Element, and this method adds nothing else.
			return new AlertBox(element);
        }
	}
}
