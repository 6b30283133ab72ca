using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FramesetTag".
	/// </summary>
	[AdapterFor("Web", Category="Document Structure Elements", Path="frameset", TypeName="FramesetTag")]
	public class FramesetTag : WebElement
	{
		/// <summary>Gets or sets the element's cols property.</summary>
		public virtual string Cols
		{
			get {
				// Cols is returned as one string, for example "25%,*". It is not split into
				// separate sizes.
				return GetAttributeValue<string>("cols");
			}
			set {
				Element.SetAttributeValue("cols", value);
			}
		}
		/// <summary>Gets or sets the element's rows property.</summary>
		public virtual string Rows
		{
			get {
				// Rows follows the same rule: the whole list comes back as a single unparsed
				// string.
				return GetAttributeValue<string>("rows");
			}
			set {
				// Writes go directly through Element, and any string is accepted.
				Element.SetAttributeValue("rows", value);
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
		/// Creates a new FramesetTag.
		/// </summary>
		protected FramesetTag()
		{
		}
		/// <summary>
		/// Creates a new FramesetTag.
		/// </summary>
		public FramesetTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "framesettag", the TypeName in lower case, not the Path value
				// "frameset". A new array is built on each read.
				return new string[] { "framesettag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FramesetTag" />.
		/// </summary>
		public static implicit operator FramesetTag(string path)
		{
			// Assigning a string resolves the path at once, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FramesetTag" />.
		/// </summary>
		public static FramesetTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FramesetTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FramesetTag" />.
		/// </summary>
		public static implicit operator FramesetTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FramesetTag" />.
		/// </summary>
		public static FramesetTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FramesetTag(element);
		}
		#endregion
	}
}
