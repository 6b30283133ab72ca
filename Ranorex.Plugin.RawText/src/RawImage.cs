using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// An adapter to the flavored element "rawimage".
	/// </summary>
	public class RawImage : Adapter
	{
		/// <summary>
		/// Reserved for internal use.
		/// </summary>
		protected RawImage() { }
		/// <summary>
		/// Initializes a new RawImage that wraps the specified element.
		/// </summary>
		/// <remarks>
		/// Call this method when you want to cast an arbirary <see cref="Ranorex.Core.Element"/>
		/// to a RawImage flavor element.
		/// </remarks>
		/// <seealso cref="RawImage.FromElement(Element)"/>
		/// <seealso cref="Ranorex.Core.Element.As{T}"/>
		/// <param name="element">The Element to cast.</param>
		public RawImage(Element element) : base(element) { }

		/// <value>Gets the value of attribute <c>id</c>.</value>
		public virtual string Id { get { return base.GetAttributeValue<string>("id"); } }

		/// <value>Gets the value of attribute <c>origin</c>.</value>
		public virtual string Origin { get { return base.GetAttributeValue<string>("origin"); } }

		/// <summary>
		/// Reserved for internal use.
		/// </summary>
		protected override string[] RequiredCapabilities { get { return new string[] { "rawimage" }; } }

		/// <summary>
		/// Performs an implicit cast of a XPath expression to a RawImage element.
		/// </summary>
		/// <param name="path">The XPath expression pointing to an element of flavor RawImage.</param>
		/// <returns>A C# adapter for the flavored element.</returns>
		public static implicit operator RawImage(string path) { return RawImage.FromPath(path); }

		/// <summary>
		/// Returns a RawImage element for the given XPath expression.
		/// </summary>
		/// <param name="path">The XPath expression pointing to an element of flavor RawImage.</param>
		/// <returns>RawImage instance for the the given element or raises RanorexException if the element is not of the correct flavor.</returns>
		public static RawImage FromPath(string path)
		{
			return new RawImage(Element.FromPath(path));
		}

		/// <summary>
		/// Performs an implicit cast of a <see cref="Ranorex.Core.Element"/> to a RawImage instance.
		/// </summary>
        /// <param name="element">The element to cast.</param>
		/// <returns>A C# adapter for the flavored element.</returns>
		public static implicit operator RawImage(Element element) { return RawImage.FromElement(element); }

		/// <summary>
		/// Returns a new <see cref="RawImage"/> flavored element for a given <see cref="Ranorex.Core.Element"/>.
		/// </summary>
		/// <param name="element">The element that should be converted to a RawImage flavor element.</param>
		/// <returns>RawImage instance for the the given element or raises RanorexException if the element is not of the correct flavor.</returns>
		/// <seealso cref="Ranorex.Core.Element.As{T}"/>
		/// <seealso cref="RawImage.RawImage(Element)"/>
		public static RawImage FromElement(Element element)
		{
			return new RawImage(element);
		}
	}
}
