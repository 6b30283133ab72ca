/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feFuncA HTML tag.
	/// </summary>
	public class FeFuncATag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeFuncATag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeFuncATag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeFuncATag"/> class.
		/// </summary>
		public FeFuncATag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "fefuncatag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeFuncATag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeFuncATag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeFuncATag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeFuncATag FromPath(string path)
		{
			return new FeFuncATag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeFuncATag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeFuncATag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeFuncATag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeFuncATag FromElement(Ranorex.Core.Element element)
		{
			return new FeFuncATag(element);
		}
	}
}
