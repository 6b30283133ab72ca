using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "ForeignObjectTag".
	/// </summary>
	///<remarks>The foreignObject element allows for inline xml from other namespaces (e.g. XHTML) to be included into an SVG file without the need for external links to display the data in question.</remarks>
	[AdapterFor("Web", Category="Document Structure Elements", Path="foreignobject", TypeName="ForeignObjectTag")]
	public class ForeignObjectTag : Adapter
	{
		/// <summary>
		/// Creates a new ForeignObjectTag.
		/// </summary>
		protected ForeignObjectTag()
		{
		}
		/// <summary>
		/// Creates a new ForeignObjectTag.
		/// </summary>
		public ForeignObjectTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "foreignobjecttag", the TypeName in lower case, not the Path
				// value "foreignobject". Renaming one leaves the other unchanged, and a new array
				// is built on every read.
				return new string[] { "foreignobjecttag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="ForeignObjectTag" />.
		/// </summary>
		public static implicit operator ForeignObjectTag(string path)
		{
			// Assigning a string resolves the path at once, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="ForeignObjectTag" />.
		/// </summary>
		public static ForeignObjectTag FromPath(string path)
		{
			// There is no check on path here. Null or unknown paths are left to Element.FromPath.
			return new ForeignObjectTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="ForeignObjectTag" />.
		/// </summary>
		public static implicit operator ForeignObjectTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="ForeignObjectTag" />.
		/// </summary>
		public static ForeignObjectTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new ForeignObjectTag(element);
		}
		#endregion
	}
}
