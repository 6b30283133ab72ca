/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
namespace Ranorex
{
	using Ranorex;
	using Ranorex.Core.Testing;

	/// <summary>
	/// Base type for feDistantLight HTML tag.
	/// </summary>
	public class FeDistantLightTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FeDistantLightTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected FeDistantLightTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FeDistantLightTag"/> class.
		/// </summary>
		public FeDistantLightTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "fedistantlighttag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="FeDistantLightTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator FeDistantLightTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="FeDistantLightTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static FeDistantLightTag FromPath(string path)
		{
			return new FeDistantLightTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="FeDistantLightTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator FeDistantLightTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="FeDistantLightTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static FeDistantLightTag FromElement(Ranorex.Core.Element element)
		{
			return new FeDistantLightTag(element);
		}
	}
}
