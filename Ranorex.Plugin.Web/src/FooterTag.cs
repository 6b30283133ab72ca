using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FooterTag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="footer", TypeName="FooterTag")]
	public class FooterTag : WebElement
	{
		/// <summary>Gets or sets the element's title property.</summary>
		public virtual string Title
		{
			get {
				// Title is read as plain text through GetAttributeValue. The setter writes the
				// same "title" name through Element.
				return GetAttributeValue<string>("title");
			}
			set {
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Creates a new FooterTag.
		/// </summary>
		protected FooterTag()
		{
		}
		/// <summary>
		/// Creates a new FooterTag.
		/// </summary>
		public FooterTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "footertag", the TypeName in lower case, not the Path value
				// "footer". A new array is built on each read.
				return new string[] { "footertag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FooterTag" />.
		/// </summary>
		public static implicit operator FooterTag(string path)
		{
			// The conversion resolves the path immediately, so lookup errors are thrown at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FooterTag" />.
		/// </summary>
		public static FooterTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FooterTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FooterTag" />.
		/// </summary>
		public static implicit operator FooterTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FooterTag" />.
		/// </summary>
		public static FooterTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FooterTag(element);
		}
		#endregion
	}
}
