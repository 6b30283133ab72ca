/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feConvolveMatrix HTML tag.
	/// </summary>
	public class FeConvolveMatrixTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeConvolveMatrixTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeConvolveMatrixTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeConvolveMatrixTag"/> class.
		/// </summary>
		public FeConvolveMatrixTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "feconvolvematrixtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeConvolveMatrixTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeConvolveMatrixTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeConvolveMatrixTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeConvolveMatrixTag FromPath(string path)
		{
			return new FeConvolveMatrixTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeConvolveMatrixTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeConvolveMatrixTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeConvolveMatrixTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeConvolveMatrixTag FromElement(Ranorex.Core.Element element)
		{
			return new FeConvolveMatrixTag(element);
		}
	}
}
