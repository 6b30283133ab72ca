/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feComponentTransfer HTML tag.
	/// </summary>
	public class FeComponentTransferTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeComponentTransferTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeComponentTransferTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeComponentTransferTag"/> class.
		/// </summary>
		public FeComponentTransferTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "fecomponenttransfertag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeComponentTransferTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeComponentTransferTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeComponentTransferTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeComponentTransferTag FromPath(string path)
		{
			return new FeComponentTransferTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeComponentTransferTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeComponentTransferTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeComponentTransferTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeComponentTransferTag FromElement(Ranorex.Core.Element element)
		{
			return new FeComponentTransferTag(element);
		}
	}
}
