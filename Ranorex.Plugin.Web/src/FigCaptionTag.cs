using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FigCaptionTag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="figcaption", TypeName="FigCaptionTag")]
	public class FigCaptionTag : WebElement
	{
		/// <summary>Gets or sets the element's title property.</summary>
		public virtual string Title
		{
			get {
				// Title is read as plain text through GetAttributeValue. The setter below writes
				// through Element with the same attribute name.
				return GetAttributeValue<string>("title");
			}
			set {
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Creates a new FigCaptionTag.
		/// </summary>
		protected FigCaptionTag()
		{
		}
		/// <summary>
		/// Creates a new FigCaptionTag.
		/// </summary>
		public FigCaptionTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "figcaptiontag", the TypeName in lower case, not the Path
				// value "figcaption". A new array is built on every read.
				return new string[] { "figcaptiontag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FigCaptionTag" />.
		/// </summary>
		public static implicit operator FigCaptionTag(string path)
		{
			// The conversion resolves the path immediately, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FigCaptionTag" />.
		/// </summary>
		public static FigCaptionTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FigCaptionTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FigCaptionTag" />.
		/// </summary>
		public static implicit operator FigCaptionTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FigCaptionTag" />.
		/// </summary>
		public static FigCaptionTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FigCaptionTag(element);
		}
		#endregion
	}
}
