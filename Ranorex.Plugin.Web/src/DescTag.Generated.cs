/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for desc HTML tag.
	/// </summary>
	public class DescTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DescTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DescTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DescTag"/> class.
		/// </summary>
		public DescTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "desctag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DescTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DescTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DescTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DescTag FromPath(string path)
		{
			return new DescTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DescTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DescTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DescTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DescTag FromElement(Ranorex.Core.Element element)
		{
			return new DescTag(element);
		}
	}
}
