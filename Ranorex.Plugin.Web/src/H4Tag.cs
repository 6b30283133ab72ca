using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "H4Tag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="h4", TypeName="H4Tag")]
	public class H4Tag : WebElement
	{
		/// <summary>Gets or sets the element's align property.</summary>
		public virtual string Align
		{
			get {
				// Align is read as raw text, and nothing here restricts its values.
				return GetAttributeValue<string>("align");
			}
			set {
				// Writes go through Element unchecked and must keep the getter's "align" name.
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
		/// Creates a new H4Tag.
		/// </summary>
		protected H4Tag()
		{
		}
		/// <summary>
		/// Creates a new H4Tag.
		/// </summary>
		public H4Tag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "h4tag", the TypeName in lower case, not the Path value "h4".
				// A new array is built on every read.
				return new string[] { "h4tag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="H4Tag" />.
		/// </summary>
		public static implicit operator H4Tag(string path)
		{
			// The conversion resolves the path at once, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="H4Tag" />.
		/// </summary>
		public static H4Tag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new H4Tag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="H4Tag" />.
		/// </summary>
		public static implicit operator H4Tag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="H4Tag" />.
		/// </summary>
		public static H4Tag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new H4Tag(element);
		}
		#endregion
	}
}
