using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "H1Tag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="h1", TypeName="H1Tag")]
	public class H1Tag : WebElement
	{
		/// <summary>Gets or sets the element's align property.</summary>
		public virtual string Align
		{
			get {
				// Align is read as raw text. Nothing limits it to a fixed set of values.
				return GetAttributeValue<string>("align");
			}
			set {
				// Writes go through Element unchecked, while reads go through GetAttributeValue
				// with the same "align" name.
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
		/// Creates a new H1Tag.
		/// </summary>
		protected H1Tag()
		{
		}
		/// <summary>
		/// Creates a new H1Tag.
		/// </summary>
		public H1Tag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "h1tag", the TypeName in lower case, not the Path value "h1".
				// A new array is built on every read.
				return new string[] { "h1tag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="H1Tag" />.
		/// </summary>
		public static implicit operator H1Tag(string path)
		{
			// Assigning a string resolves the path at once, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="H1Tag" />.
		/// </summary>
		public static H1Tag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new H1Tag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="H1Tag" />.
		/// </summary>
		public static implicit operator H1Tag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="H1Tag" />.
		/// </summary>
		public static H1Tag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new H1Tag(element);
		}
		#endregion
	}
}
