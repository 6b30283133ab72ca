using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FrameTag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="frame", TypeName="FrameTag")]
	public class FrameTag : WebElement
	{
		/// <summary>Gets or sets the element's frameborder property.</summary>
		public virtual string Frameborder
		{
			get {
				// Frameborder is read as text, such as "0" or "1", and not as a number.
				return GetAttributeValue<string>("frameborder");
			}
			set {
				Element.SetAttributeValue("frameborder", value);
			}
		}
		/// <summary>Gets or sets the element's longdesc property.</summary>
		public virtual string Longdesc
		{
			get {
				return GetAttributeValue<string>("longdesc");
			}
			set {
				Element.SetAttributeValue("longdesc", value);
			}
		}
		/// <summary>Gets or sets the element's name property.</summary>
		public virtual string Name
		{
			get {
				return GetAttributeValue<string>("name");
			}
			set {
				Element.SetAttributeValue("name", value);
			}
		}
		/// <summary>Gets or sets the element's scrolling property.</summary>
		public virtual string Scrolling
		{
			get {
				// Scrolling stays a string. No set of allowed values is enforced here.
				return GetAttributeValue<string>("scrolling");
			}
			set {
				Element.SetAttributeValue("scrolling", value);
			}
		}
		/// <summary>Gets or sets the element's src property.</summary>
		public virtual string Src
		{
			get {
				// Src is the attribute text as stored. It is not resolved against the page
				// address.
				return GetAttributeValue<string>("src");
			}
			set {
				Element.SetAttributeValue("src", value);
			}
		}
		/// <summary>Gets or sets the element's title property.</summary>
		public virtual string Title
		{
			get {
				return GetAttributeValue<string>("title");
			}
			set {
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>Execute a Javascript text in the scope of the frame.</summary>
		/// <remarks>
		/// Specify the Javascript text to be executed within a frame's scope.
		/// </remarks>
		/// <returns>The javascript return value</returns>
		/// <param name="code">string - the javascript.</param>
		public virtual string ExecuteScript(string code)
		{
			// The code is passed through as it is. The result is cast directly, not converted: a
			// null result gives null, and any non-string result throws InvalidCastException.
			return (string)Element.InvokeAction("executescript", code);
		}
		/// <summary>Get the a html element representing the document of a frame</summary>
		/// <remarks>
		/// Retrieve the html content of the frames document
		/// </remarks>
		/// <returns>The document html as a string</returns>
		public virtual string GetDocHtml()
		{
			// This uses the same direct cast as ExecuteScript. A null result is returned as null,
			// and a non-string result throws instead of being converted.
			return (string)Element.InvokeAction("getdochtml");
		}
		/// <summary>
		/// Creates a new FrameTag.
		/// </summary>
		protected FrameTag()
		{
		}
		/// <summary>
		/// Creates a new FrameTag.
		/// </summary>
		public FrameTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "frametag", the TypeName in lower case, not the Path value
				// "frame". A new array is built on every read.
				return new string[] { "frametag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FrameTag" />.
		/// </summary>
		public static implicit operator FrameTag(string path)
		{
			// Assigning a string resolves the path immediately, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FrameTag" />.
		/// </summary>
		public static FrameTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FrameTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FrameTag" />.
		/// </summary>
		public static implicit operator FrameTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FrameTag" />.
		/// </summary>
		public static FrameTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FrameTag(element);
		}
		#endregion
	}
}
