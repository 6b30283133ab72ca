/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feFlood HTML tag.
	/// </summary>
	public class FeFloodTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeFloodTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeFloodTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeFloodTag"/> class.
		/// </summary>
		public FeFloodTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "fefloodtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeFloodTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeFloodTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeFloodTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeFloodTag FromPath(string path)
		{
			return new FeFloodTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeFloodTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeFloodTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeFloodTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeFloodTag FromElement(Ranorex.Core.Element element)
		{
			return new FeFloodTag(element);
		}
	}
}
