/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for clipPath HTML tag.
	/// </summary>
	public class ClipPathTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ClipPathTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected ClipPathTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipPathTag"/> class.
		/// </summary>
		public ClipPathTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "clippathtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="ClipPathTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator ClipPathTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="ClipPathTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static ClipPathTag FromPath(string path)
		{
			return new ClipPathTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="ClipPathTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator ClipPathTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="ClipPathTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static ClipPathTag FromElement(Ranorex.Core.Element element)
		{
			return new ClipPathTag(element);
		}
	}
}
