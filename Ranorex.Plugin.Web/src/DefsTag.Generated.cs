/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for defs HTML tag.
	/// </summary>
	public class DefsTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DefsTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DefsTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DefsTag"/> class.
		/// </summary>
		public DefsTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "defstag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DefsTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DefsTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DefsTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DefsTag FromPath(string path)
		{
			return new DefsTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DefsTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DefsTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DefsTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DefsTag FromElement(Ranorex.Core.Element element)
		{
			return new DefsTag(element);
		}
	}
}
