using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter for animateColor element. (x)html element: animatecolor. Recommended capabilities: -.
	/// </summary>
	public class AnimateColorTag : Adapter
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AnimateColorTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AnimateColorTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AnimateColorTag(Element element) : base(element) 
        {	
        }
		/// <summary>
		/// Recommended Web Element capabilities for animatecolortag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// Like the other Adapter-based wrappers here, this class exposes no attributes; only
			// the capability and the conversions differ.
			get { return new string[] { "animatecolortag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AnimateColorTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AnimateColorTag</returns>
		public static implicit operator AnimateColorTag(string path) {
			// Because the conversion is implicit, the lookup runs at the assignment rather than at
			// the first later use of the variable.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AnimateColorTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AnimateColorTag FromPath(string path) {
			// The lookup is repeated on each call, so keep the instance if the same element is
			// needed again.
			return new AnimateColorTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AnimateColorTag instance from an Element. This does not make a copy, so changing the AnimateColorTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AnimateColorTag should represent.</param>
		public static implicit operator AnimateColorTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AnimateColorTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AnimateColorTag should represent.</param>
		public static AnimateColorTag FromElement(Element element) {
			// The given Element is wrapped without any check or copy.
			return new AnimateColorTag(element);
        }
	}
}
