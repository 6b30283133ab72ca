/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for circle HTML tag.
	/// </summary>
	public class CircleTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CircleTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected CircleTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CircleTag"/> class.
		/// </summary>
		public CircleTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "circletag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="CircleTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator CircleTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="CircleTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static CircleTag FromPath(string path)
		{
			return new CircleTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="CircleTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator CircleTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="CircleTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static CircleTag FromElement(Ranorex.Core.Element element)
		{
			return new CircleTag(element);
		}
	}
}
