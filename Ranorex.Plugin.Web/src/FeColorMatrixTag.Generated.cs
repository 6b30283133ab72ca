/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feColorMatrix HTML tag.
	/// </summary>
	public class FeColorMatrixTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeColorMatrixTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeColorMatrixTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeColorMatrixTag"/> class.
		/// </summary>
		public FeColorMatrixTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "fecolormatrixtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeColorMatrixTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeColorMatrixTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeColorMatrixTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeColorMatrixTag FromPath(string path)
		{
			return new FeColorMatrixTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeColorMatrixTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeColorMatrixTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeColorMatrixTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeColorMatrixTag FromElement(Ranorex.Core.Element element)
		{
			return new FeColorMatrixTag(element);
		}
	}
}
