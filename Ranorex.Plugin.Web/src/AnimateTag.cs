using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter for animate element. (x)html element: animate. Recommended capabilities: -.
	/// </summary>
	public class AnimateTag : Adapter
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AnimateTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AnimateTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AnimateTag(Element element) : base(element) 
        {	
        }
		/// <summary>
		/// Recommended Web Element capabilities for animatetag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The capability name is "animatetag". The array is rebuilt on each read, so it cannot
			// be altered for other callers.
			get { return new string[] { "animatetag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AnimateTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AnimateTag</returns>
		public static implicit operator AnimateTag(string path) {
			// Any exception thrown by the path lookup is not handled here and reaches the
			// converting code.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AnimateTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AnimateTag FromPath(string path) {
			// Each call performs its own lookup and returns a fresh wrapper.
			return new AnimateTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AnimateTag instance from an Element. This does not make a copy, so changing the AnimateTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AnimateTag should represent.</param>
		public static implicit operator AnimateTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AnimateTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AnimateTag should represent.</param>
		public static AnimateTag FromElement(Element element) {
			// The Element is passed to the Adapter constructor unchanged.
			return new AnimateTag(element);
        }
	}
}
