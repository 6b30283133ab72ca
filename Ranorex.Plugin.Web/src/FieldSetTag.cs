using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FieldSetTag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="fieldset", TypeName="FieldSetTag")]
	public class FieldSetTag : WebElement
	{
		/// <summary>Gets or sets the element's disabled property.</summary>
		public virtual string Disabled
		{
			get {
				// Disabled is read as a string, not a bool, so callers must compare its text
				// rather than test it as a flag.
				return GetAttributeValue<string>("disabled");
			}
			set {
				// Writes go directly through Element, while reads go through GetAttributeValue.
				// Keep the attribute name identical in both accessors.
				Element.SetAttributeValue("disabled", value);
			}
		}
		/// <summary>Gets or sets the element's name property.</summary>
		public virtual string Name
		{
			get {
				// The attribute names here are lower-case HTML names. The getter and setter must
				// use the same one.
				return GetAttributeValue<string>("name");
			}
			set {
				Element.SetAttributeValue("name", value);
			}
		}
		/// <summary>Gets or sets the element's title property.</summary>
		public virtual string Title
		{
			get {
				// Title is read as plain text, with no conversion applied.
				return GetAttributeValue<string>("title");
			}
			set {
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Creates a new FieldSetTag.
		/// </summary>
		protected FieldSetTag()
		{
		}
		/// <summary>
		/// Creates a new FieldSetTag.
		/// </summary>
		public FieldSetTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fieldsettag", the TypeName in lower case, not the Path value
				// "fieldset". A new array is built on each read.
				return new string[] { "fieldsettag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FieldSetTag" />.
		/// </summary>
		public static implicit operator FieldSetTag(string path)
		{
			// Assigning a string resolves the path at once, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FieldSetTag" />.
		/// </summary>
		public static FieldSetTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FieldSetTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FieldSetTag" />.
		/// </summary>
		public static implicit operator FieldSetTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FieldSetTag" />.
		/// </summary>
		public static FieldSetTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FieldSetTag(element);
		}
		#endregion
	}
}
