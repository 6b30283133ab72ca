using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "H2Tag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="h2", TypeName="H2Tag")]
	public class H2Tag : WebElement
	{
		/// <summary>Gets or sets the element's align property.</summary>
		public virtual string Align
		{
			get {
				// Align is returned as raw text, with no set of allowed values enforced.
				return GetAttributeValue<string>("align");
			}
			set {
				// Writes pass through Element unchecked, and the getter reads back the same
				// "align" name.
				Element.SetAttributeValue("align", value);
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
		/// <summary>
		/// Creates a new H2Tag.
		/// </summary>
		protected H2Tag()
		{
		}
		/// <summary>
		/// Creates a new H2Tag.
		/// </summary>
		public H2Tag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "h2tag", the TypeName in lower case, not the Path value "h2".
				// A new array is built on every read.
				return new string[] { "h2tag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="H2Tag" />.
		/// </summary>
		public static implicit operator H2Tag(string path)
		{
			// The conversion resolves the path immediately, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="H2Tag" />.
		/// </summary>
		public static H2Tag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new H2Tag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="H2Tag" />.
		/// </summary>
		public static implicit operator H2Tag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="H2Tag" />.
		/// </summary>
		public static H2Tag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new H2Tag(element);
		}
		#endregion
	}
}
