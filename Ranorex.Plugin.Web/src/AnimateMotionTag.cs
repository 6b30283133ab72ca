using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter for animateMotion element. (x)html element: animatemotion. Recommended capabilities: -.
	/// </summary>
	public class AnimateMotionTag : Adapter
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AnimateMotionTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AnimateMotionTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AnimateMotionTag(Element element) : base(element) 
        {	
        }
		/// <summary>
		/// Recommended Web Element capabilities for animatemotiontag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// This is the only override here; a fresh single-entry array is returned each time.
			get { return new string[] { "animatemotiontag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AnimateMotionTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AnimateMotionTag</returns>
		public static implicit operator AnimateMotionTag(string path) {
			// Assigning a path string to this type triggers FromPath, so any exception it raises
			// comes from that assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AnimateMotionTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AnimateMotionTag FromPath(string path) {
			// There is no caching: repeated calls with the same path perform repeated lookups.
			return new AnimateMotionTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AnimateMotionTag instance from an Element. This does not make a copy, so changing the AnimateMotionTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AnimateMotionTag should represent.</param>
		public static implicit operator AnimateMotionTag(Element element) {
			// Forwards to FromElement, keeping a single place where wrappers are built from an
			// Element.
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AnimateMotionTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AnimateMotionTag should represent.</param>
		public static AnimateMotionTag FromElement(Element element) {
			// Two calls with one Element give two distinct wrappers.
			return new AnimateMotionTag(element);
        }
	}
}
