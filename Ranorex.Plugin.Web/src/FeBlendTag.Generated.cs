/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feBlend HTML tag.
	/// </summary>
	public class FeBlendTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeBlendTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeBlendTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeBlendTag"/> class.
		/// </summary>
		public FeBlendTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "feblendtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeBlendTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeBlendTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeBlendTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeBlendTag FromPath(string path)
		{
			return new FeBlendTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeBlendTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeBlendTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeBlendTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeBlendTag FromElement(Ranorex.Core.Element element)
		{
			return new FeBlendTag(element);
		}
	}
}
