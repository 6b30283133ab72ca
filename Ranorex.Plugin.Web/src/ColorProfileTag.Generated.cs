/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for colorProfile HTML tag.
	/// </summary>
	public class ColorProfileTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ColorProfileTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected ColorProfileTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorProfileTag"/> class.
		/// </summary>
		public ColorProfileTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "colorprofiletag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="ColorProfileTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator ColorProfileTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="ColorProfileTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static ColorProfileTag FromPath(string path)
		{
			return new ColorProfileTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="ColorProfileTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator ColorProfileTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="ColorProfileTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static ColorProfileTag FromElement(Ranorex.Core.Element element)
		{
			return new ColorProfileTag(element);
		}
	}
}
