using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter for animateTransform element. (x)html element: animatetransform. Recommended capabilities: -.
	/// </summary>
	public class AnimateTransformTag : Adapter
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AnimateTransformTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AnimateTransformTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AnimateTransformTag(Element element) : base(element) 
        {	
        }
		/// <summary>
		/// Recommended Web Element capabilities for animatetransformtag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// No attribute properties are declared; this capability and the conversions are what
			// this Adapter subclass adds.
			get { return new string[] { "animatetransformtag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AnimateTransformTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AnimateTransformTag</returns>
		public static implicit operator AnimateTransformTag(string path) {
			// Since the operator is implicit, any string assignment to this type becomes a path
			// lookup, including a mistyped one.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AnimateTransformTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AnimateTransformTag FromPath(string path) {
			// The path is resolved again on each call, and the result is never stored.
			return new AnimateTransformTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AnimateTransformTag instance from an Element. This does not make a copy, so changing the AnimateTransformTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AnimateTransformTag should represent.</param>
		public static implicit operator AnimateTransformTag(Element element) {
			// Delegates to FromElement so the two Element entry points cannot drift apart.
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AnimateTransformTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AnimateTransformTag should represent.</param>
		public static AnimateTransformTag FromElement(Element element) {
			return new AnimateTransformTag(element);
        }
	}
}
