/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feDisplacementMap HTML tag.
	/// </summary>
	public class FeDisplacementMapTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeDisplacementMapTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeDisplacementMapTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeDisplacementMapTag"/> class.
		/// </summary>
		public FeDisplacementMapTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "fedisplacementmaptag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeDisplacementMapTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeDisplacementMapTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeDisplacementMapTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeDisplacementMapTag FromPath(string path)
		{
			return new FeDisplacementMapTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeDisplacementMapTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeDisplacementMapTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeDisplacementMapTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeDisplacementMapTag FromElement(Ranorex.Core.Element element)
		{
			return new FeDisplacementMapTag(element);
		}
	}
}
