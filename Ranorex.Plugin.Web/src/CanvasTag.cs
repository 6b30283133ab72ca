using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Canvus HTML element. (x)html element: canvas. Recommended capabilities: canvaselement.
	/// </summary>
	public class CanvasTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected CanvasTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate CanvasTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public CanvasTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Element height
		/// </summary>
		public virtual string Height
		{
			get
			{
				// The value is a string, not a number, so "150" must be parsed before use. The
				// setter does not check that the value is a valid integer.
				return GetAttributeValue<string>("height");
			}
			set
			{
				Element.SetAttributeValue("height", value);
			}
		}
		/// <summary>
		/// Optional: human-readable title for this canvas.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// This reads the canvas's title attribute, an advisory tooltip, not drawn content.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Element width
		/// </summary>
		public virtual string Width
		{
			get
			{
				// As with Height, this is text in and out, so width arithmetic needs parsing
				// first.
				return GetAttributeValue<string>("width");
			}
			set
			{
				Element.SetAttributeValue("width", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for canvastag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// "canvastag" is the single capability, in an array rebuilt on each read.
			get { return new string[] { "canvastag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new CanvasTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of CanvasTag</returns>
		public static implicit operator CanvasTag(string path) {
			// Assigning a path string performs the lookup immediately, and any exception from it
			// reaches the assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of CanvasTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static CanvasTag FromPath(string path) {
			return new CanvasTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a CanvasTag instance from an Element. This does not make a copy, so changing the CanvasTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this CanvasTag should represent.</param>
		public static implicit operator CanvasTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of CanvasTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this CanvasTag should represent.</param>
		public static CanvasTag FromElement(Element element) {
			// Each call wraps the same Element in a new wrapper object.
			return new CanvasTag(element);
        }
	}
}
