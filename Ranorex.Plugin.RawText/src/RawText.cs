using Ranorex.Core;
using Ranorex.Plugin.RawText;

namespace Ranorex
{
	/// <summary>
	/// An adapter to the flavored element "rawtext".
	/// </summary>
	public class RawText : Adapter
	{
		/// <summary>
		/// Performs inband text capturing for the specified GUI element.
		/// </summary>
		/// <param name="element"> The GUI element to capture the text from. </param>
		/// <returns>The captured raw text, null if there was no text captured.</returns>
		public static string CaptureString(Element element)
		{
			return CaptureText.CaptureString(element);
		}

		/// <summary>
		/// Reserved for internal use.
		/// </summary>
		protected RawText() { }
		/// <summary>
		/// Initializes a new RawText that wraps the specified element.
		/// </summary>
		/// <remarks>
		/// Call this method when you want to cast an arbirary <see cref="Ranorex.Core.Element"/>
		/// to a RawText flavor element.
		/// </remarks>
		/// <seealso cref="RawText.FromElement(Element)"/>
		/// <seealso cref="Ranorex.Core.Element.As{T}"/>
		/// <param name="element">The Element to cast.</param>
		public RawText(Element element) : base(element) { }

		/// <value>Gets the value of attribute <c>column</c>.</value>
		public virtual int Column { get { return base.GetAttributeValue<int>("column"); } }
		
		/// <value>Gets the value of attribute <c>fontname</c>.</value>
		public virtual string FontName { get { return base.GetAttributeValue<string>("fontname"); } }
		
		/// <value>Gets the value of attribute <c>fontsize</c>.</value>
		public virtual int FontSize { get { return base.GetAttributeValue<int>("fontsize"); } }
		
		/// <value>Gets the value of attribute <c>fontstyle</c>.</value>
		public virtual string FontStyle { get { return base.GetAttributeValue<string>("fontstyle"); } }
		
		/// <value>Gets the value of attribute <c>origin</c>.</value>
		public virtual string Origin { get { return base.GetAttributeValue<string>("origin"); } }
		
		/// <value>Gets the value of attribute <c>rawtext</c>.</value>
		[OriginalDisplayName("RawText")]
        public virtual string RawTextValue { get { return base.GetAttributeValue<string>("rawtext"); } }
		
		/// <value>Gets the value of attribute <c>row</c>.</value>
		public virtual int Row { get { return base.GetAttributeValue<int>("row"); } }
		
		/// <value>Gets the value of attribute <c>textcolor</c>.</value>
		public virtual string TextColor { get { return base.GetAttributeValue<string>("textcolor"); } }

		/// <summary>
		/// Reserved for internal use.
		/// </summary>
		protected override string[] RequiredCapabilities { get { return new string[] { "rawtext" }; } }

		/// <summary>
		/// Performs an implicit cast of a XPath expression to a RawText element.
		/// </summary>
		/// <param name="path">The XPath expression pointing to an element of flavor RawText.</param>
		/// <returns>A C# adapter for the flavored element.</returns>
		public static implicit operator RawText(string path) { return RawText.FromPath(path); }

		/// <summary>
		/// Returns a RawText element for the given XPath expression.
		/// </summary>
		/// <param name="path">The XPath expression pointing to an element of flavor RawText.</param>
		/// <returns>RawText instance for the the given element or raises RanorexException if the element is not of the correct flavor.</returns>
		public static RawText FromPath(string path)
		{
			return new RawText(Element.FromPath(path));
		}

		/// <summary>
		/// Performs an implicit cast of a <see cref="Ranorex.Core.Element"/> to a RawText instance.
		/// </summary>
        /// <param name="element">The element to cast.</param>
		/// <returns>A C# adapter for the flavored element.</returns>
		public static implicit operator RawText(Element element) { return RawText.FromElement(element); }

		/// <summary>
		/// Returns a new <see cref="RawText"/> flavored element for a given <see cref="Ranorex.Core.Element"/>.
		/// </summary>
		/// <param name="element">The element that should be converted to a RawText flavor element.</param>
		/// <returns>RawText instance for the the given element or raises RanorexException if the element is not of the correct flavor.</returns>
		/// <seealso cref="Ranorex.Core.Element.As{T}"/>
		/// <seealso cref="RawText.RawText(Element)"/>
		public static RawText FromElement(Element element)
		{
			return new RawText(element);
		}
	}
}
