using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "H3Tag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="h3", TypeName="H3Tag")]
	public class H3Tag : WebElement
	{
		/// <summary>Gets or sets the element's align property.</summary>
		public virtual string Align
		{
			get {
				// Align is read as plain text. No list of allowed values is applied.
				return GetAttributeValue<string>("align");
			}
			set {
				// The setter writes through Element without checks, using the same "align" name as
				// the getter.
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
		/// Creates a new H3Tag.
		/// </summary>
		protected H3Tag()
		{
		}
		/// <summary>
		/// Creates a new H3Tag.
		/// </summary>
		public H3Tag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "h3tag", the TypeName in lower case, not the Path value "h3".
				// A new array is built on every read.
				return new string[] { "h3tag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="H3Tag" />.
		/// </summary>
		public static implicit operator H3Tag(string path)
		{
			// Assigning a string resolves the path at once, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="H3Tag" />.
		/// </summary>
		public static H3Tag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new H3Tag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="H3Tag" />.
		/// </summary>
		public static implicit operator H3Tag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="H3Tag" />.
		/// </summary>
		public static H3Tag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new H3Tag(element);
		}
		#endregion
	}
}
