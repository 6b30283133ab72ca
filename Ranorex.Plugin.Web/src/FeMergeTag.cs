using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeMergeTag".
	/// </summary>
	///<remarks>Compiles together mulitple images into a single output image. Unlike other filter operations, feMerge takes a collection of feMergeNode sub-elements that specify the input layers.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="femerge", TypeName="FeMergeTag")]
	public class FeMergeTag : Adapter
	{
		/// <summary>
		/// Creates a new FeMergeTag.
		/// </summary>
		protected FeMergeTag()
		{
		}
		/// <summary>
		/// Creates a new FeMergeTag.
		/// </summary>
		public FeMergeTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "femergetag", the TypeName in lower case, not the Path value
				// "femerge". A new array is built on every read.
				return new string[] { "femergetag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeMergeTag" />.
		/// </summary>
		public static implicit operator FeMergeTag(string path)
		{
			// The conversion resolves the path at once, so lookup errors are thrown where the
			// string is assigned.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeMergeTag" />.
		/// </summary>
		public static FeMergeTag FromPath(string path)
		{
			// The path is passed on unchecked. Null or unknown paths are left to Element.FromPath.
			return new FeMergeTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeMergeTag" />.
		/// </summary>
		public static implicit operator FeMergeTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeMergeTag" />.
		/// </summary>
		public static FeMergeTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FeMergeTag(element);
		}
		#endregion
	}
}
