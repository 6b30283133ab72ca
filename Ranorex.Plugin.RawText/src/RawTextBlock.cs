using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// An adapter to the flavored element "rawtextblock".
	/// </summary>
	public class RawTextBlock : Adapter
	{
		/// <summary>
		/// Reserved for internal use.
		/// </summary>
		protected RawTextBlock() { }
		/// <summary>
		/// Initializes a new RawTextBlock that wraps the specified element.
		/// </summary>
		/// <remarks>
		/// Call this method when you want to cast an arbirary <see cref="Ranorex.Core.Element"/>
		/// to a RawTextBlock flavor element.
		/// </remarks>
		/// <seealso cref="RawTextBlock.FromElement(Element)"/>
		/// <seealso cref="Ranorex.Core.Element.As{T}"/>
		/// <param name="element">The Element to cast.</param>
		public RawTextBlock(Element element) : base(element) { }

		/// <value>Gets the value of attribute <c>rawtext</c>.</value>
		public virtual string RawText { get { return base.GetAttributeValue<string>("rawtext"); } }

		/// <summary>
		/// Reserved for internal use.
		/// </summary>
		protected override string[] RequiredCapabilities { get { return new string[] { "rawtextblock" }; } }

		/// <summary>
		/// Performs an implicit cast of a XPath expression to a RawTextBlock element.
		/// </summary>
		/// <param name="path">The XPath expression pointing to an element of flavor RawTextBlock.</param>
		/// <returns>A C# adapter for the flavored element.</returns>
		public static implicit operator RawTextBlock(string path) { return RawTextBlock.FromPath(path); }

		/// <summary>
		/// Returns a RawTextBlock element for the given XPath expression.
		/// </summary>
		/// <param name="path">The XPath expression pointing to an element of flavor RawTextBlock.</param>
		/// <returns>RawTextBlock instance for the the given element or raises RanorexException if the element is not of the correct flavor.</returns>
		public static RawTextBlock FromPath(string path)
		{
			return new RawTextBlock(Element.FromPath(path));
		}

		/// <summary>
		/// Performs an implicit cast of a <see cref="Ranorex.Core.Element"/> to a RawTextBlock instance.
		/// </summary>
        /// <param name="element">The element to cast.</param>
		/// <returns>A C# adapter for the flavored element.</returns>
		public static implicit operator RawTextBlock(Element element) { return RawTextBlock.FromElement(element); }

		/// <summary>
		/// Returns a new <see cref="RawTextBlock"/> flavored element for a given <see cref="Ranorex.Core.Element"/>.
		/// </summary>
		/// <param name="element">The element that should be converted to a RawTextBlock flavor element.</param>
		/// <returns>RawTextBlock instance for the the given element or raises RanorexException if the element is not of the correct flavor.</returns>
		/// <seealso cref="Ranorex.Core.Element.As{T}"/>
		/// <seealso cref="RawTextBlock.RawTextBlock(Element)"/>
		public static RawTextBlock FromElement(Element element)
		{
			return new RawTextBlock(element);
		}
	}
}
