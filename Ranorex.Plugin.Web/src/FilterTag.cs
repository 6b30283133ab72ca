using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FilterTag".
	/// </summary>
	///<remarks>Defines a Filter Effect for SVG, when it is applied the specified source graphics will first go through the filter effect defined.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="filter", TypeName="FilterTag")]
	public class FilterTag : Adapter
	{
		/// <summary>
		/// Creates a new FilterTag.
		/// </summary>
		protected FilterTag()
		{
		}
		/// <summary>
		/// Creates a new FilterTag.
		/// </summary>
		public FilterTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "filtertag", the TypeName in lower case, not the Path value
				// "filter". A new array is built on every read.
				return new string[] { "filtertag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FilterTag" />.
		/// </summary>
		public static implicit operator FilterTag(string path)
		{
			// Assigning a string resolves the path immediately, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FilterTag" />.
		/// </summary>
		public static FilterTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FilterTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FilterTag" />.
		/// </summary>
		public static implicit operator FilterTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FilterTag" />.
		/// </summary>
		public static FilterTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FilterTag(element);
		}
		#endregion
	}
}
