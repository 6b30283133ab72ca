using System.Drawing;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FontTag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="font", TypeName="FontTag")]
	public class FontTag : WebElement
	{
		/// <summary>Gets or sets the element's color property.</summary>
		public virtual string Color
		{
			get {
				// Color is kept as raw text, so a name or a "#rrggbb" value is returned exactly as
				// stored and not as a color type.
				return GetAttributeValue<string>("color");
			}
			set {
				// Writes go through Element without validation. Any string is passed on unchanged.
				Element.SetAttributeValue("color", value);
			}
		}
		/// <summary>Gets or sets the element's face property.</summary>
		public virtual string Face
		{
			get {
				return GetAttributeValue<string>("face");
			}
			set {
				Element.SetAttributeValue("face", value);
			}
		}
		/// <summary>Gets or sets the element's size property.</summary>
		public virtual string Size
		{
			get {
				// Size stays a string, so a relative value such as "+2" passes through unparsed.
				return GetAttributeValue<string>("size");
			}
			set {
				Element.SetAttributeValue("size", value);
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
		/// Creates a new FontTag.
		/// </summary>
		protected FontTag()
		{
		}
		/// <summary>
		/// Creates a new FontTag.
		/// </summary>
		public FontTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fonttag", the TypeName in lower case, not the Path value
				// "font". A new array is built on every read.
				return new string[] { "fonttag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FontTag" />.
		/// </summary>
		public static implicit operator FontTag(string path)
		{
			// Assigning a string resolves the path at once, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FontTag" />.
		/// </summary>
		public static FontTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FontTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontTag" />.
		/// </summary>
		public static implicit operator FontTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FontTag" />.
		/// </summary>
		public static FontTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FontTag(element);
		}
		#endregion
	}
}
