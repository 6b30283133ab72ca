using System;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FormTag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="form", TypeName="FormTag")]
	public class FormTag : WebElement
	{
		/// <summary>Gets or sets the element's action property.</summary>
		public virtual string Action
		{
			get {
				// Action is returned as stored text. It is not resolved or parsed as a URI.
				return GetAttributeValue<string>("action");
			}
			set {
				// Setters write straight through Element with no validation, so any string is
				// accepted.
				Element.SetAttributeValue("action", value);
			}
		}
		/// <summary>Gets or sets the element's autocomplete property.</summary>
		public virtual string AutoComplete
		{
			get {
				return GetAttributeValue<string>("autocomplete");
			}
			set {
				Element.SetAttributeValue("autocomplete", value);
			}
		}
		/// <summary>Gets or sets the element's enctype property.</summary>
		public virtual string Enctype
		{
			get {
				return GetAttributeValue<string>("enctype");
			}
			set {
				Element.SetAttributeValue("enctype", value);
			}
		}
		/// <summary>Gets or sets the element's method property.</summary>
		public virtual string Method
		{
			get {
				// Method is plain text. Nothing here restricts it to "get" or "post", or
				// normalises its case.
				return GetAttributeValue<string>("method");
			}
			set {
				Element.SetAttributeValue("method", value);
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
		/// <summary>Gets or sets the element's novalidate property.</summary>
		public virtual string NoValidate
		{
			get {
				// NoValidate is a string, not a bool, so callers must compare its text rather than
				// test it as a flag.
				return GetAttributeValue<string>("novalidate");
			}
			set {
				// The attribute name must match the getter's lower-case "novalidate" exactly.
				Element.SetAttributeValue("novalidate", value);
			}
		}
		/// <summary>Gets or sets the element's target property.</summary>
		public virtual string Target
		{
			get {
				return GetAttributeValue<string>("target");
			}
			set {
				Element.SetAttributeValue("target", value);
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
		/// Creates a new FormTag.
		/// </summary>
		protected FormTag()
		{
		}
		/// <summary>
		/// Creates a new FormTag.
		/// </summary>
		public FormTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "formtag", the TypeName in lower case, not the Path value
				// "form". A new array is built on every read.
				return new string[] { "formtag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FormTag" />.
		/// </summary>
		public static implicit operator FormTag(string path)
		{
			// Assigning a string resolves the path immediately, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FormTag" />.
		/// </summary>
		public static FormTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FormTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FormTag" />.
		/// </summary>
		public static implicit operator FormTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FormTag" />.
		/// </summary>
		public static FormTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FormTag(element);
		}
		#endregion
	}
}
