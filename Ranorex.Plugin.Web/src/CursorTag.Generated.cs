/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for cursor HTML tag.
	/// </summary>
	public class CursorTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CursorTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected CursorTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CursorTag"/> class.
		/// </summary>
		public CursorTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "cursortag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="CursorTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator CursorTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="CursorTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static CursorTag FromPath(string path)
		{
			return new CursorTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="CursorTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator CursorTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="CursorTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static CursorTag FromElement(Ranorex.Core.Element element)
		{
			return new CursorTag(element);
		}
	}
}
