using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FigureTag".
	/// </summary>
	///<remarks>Self-contained content, frequently with a caption, and is typically referenced as a single unit</remarks>
	[AdapterFor("Web", Category="Document Structure Elements", Path="figure", TypeName="FigureTag")]
	public class FigureTag : WebElement
	{
		/// <summary>Gets or sets the element's title property.</summary>
		public virtual string Title
		{
			get {
				// Title is read as text via GetAttributeValue. The setter writes through Element,
				// and both must use the name "title".
				return GetAttributeValue<string>("title");
			}
			set {
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Creates a new FigureTag.
		/// </summary>
		protected FigureTag()
		{
		}
		/// <summary>
		/// Creates a new FigureTag.
		/// </summary>
		public FigureTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "figuretag", the TypeName in lower case, not the Path value
				// "figure". A new array is made on each read.
				return new string[] { "figuretag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FigureTag" />.
		/// </summary>
		public static implicit operator FigureTag(string path)
		{
			// Assigning a string runs the path lookup at once, so its errors are thrown at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FigureTag" />.
		/// </summary>
		public static FigureTag FromPath(string path)
		{
			// There is no path check here. Null or unknown paths are left to Element.FromPath.
			return new FigureTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FigureTag" />.
		/// </summary>
		public static implicit operator FigureTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FigureTag" />.
		/// </summary>
		public static FigureTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FigureTag(element);
		}
		#endregion
	}
}
