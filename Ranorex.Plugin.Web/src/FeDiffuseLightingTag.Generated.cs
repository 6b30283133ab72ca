/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feDiffuseLighting HTML tag.
	/// </summary>
	public class FeDiffuseLightingTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeDiffuseLightingTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeDiffuseLightingTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeDiffuseLightingTag"/> class.
		/// </summary>
		public FeDiffuseLightingTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "fediffuselightingtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeDiffuseLightingTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeDiffuseLightingTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeDiffuseLightingTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeDiffuseLightingTag FromPath(string path)
		{
			return new FeDiffuseLightingTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeDiffuseLightingTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeDiffuseLightingTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeDiffuseLightingTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeDiffuseLightingTag FromElement(Ranorex.Core.Element element)
		{
			return new FeDiffuseLightingTag(element);
		}
	}
}
