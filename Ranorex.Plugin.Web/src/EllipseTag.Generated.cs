/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for ellipse HTML tag.
	/// </summary>
	public class EllipseTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EllipseTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected EllipseTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="EllipseTag"/> class.
		/// </summary>
		public EllipseTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "ellipsetag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="EllipseTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator EllipseTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="EllipseTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static EllipseTag FromPath(string path)
		{
			return new EllipseTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="EllipseTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator EllipseTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="EllipseTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static EllipseTag FromElement(Ranorex.Core.Element element)
		{
			return new EllipseTag(element);
		}
	}
}
