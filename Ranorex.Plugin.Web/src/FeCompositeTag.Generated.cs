/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feComposite HTML tag.
	/// </summary>
	public class FeCompositeTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeCompositeTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeCompositeTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeCompositeTag"/> class.
		/// </summary>
		public FeCompositeTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "fecompositetag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeCompositeTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeCompositeTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeCompositeTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeCompositeTag FromPath(string path)
		{
			return new FeCompositeTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeCompositeTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeCompositeTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeCompositeTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeCompositeTag FromElement(Ranorex.Core.Element element)
		{
			return new FeCompositeTag(element);
		}
	}
}
