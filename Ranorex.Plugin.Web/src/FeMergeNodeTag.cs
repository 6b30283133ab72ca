using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeMergeNodeTag".
	/// </summary>
	///<remarks>This filter element is used inside an &lt;feMerge&gt; element, which composites various input layers. This element contains the layer name (defined by the result attribute of another filter primitive element).</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="femergenode", TypeName="FeMergeNodeTag")]
	public class FeMergeNodeTag : Adapter
	{
		/// <summary>
		/// Creates a new FeMergeNodeTag.
		/// </summary>
		protected FeMergeNodeTag()
		{
		}
		/// <summary>
		/// Creates a new FeMergeNodeTag.
		/// </summary>
		public FeMergeNodeTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "femergenodetag", the TypeName in lower case. It is not the
				// Path value "femergenode", so the two must be renamed separately. A new array is
				// built on every read.
				return new string[] { "femergenodetag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeMergeNodeTag" />.
		/// </summary>
		public static implicit operator FeMergeNodeTag(string path)
		{
			// Assigning a string resolves the path immediately, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeMergeNodeTag" />.
		/// </summary>
		public static FeMergeNodeTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FeMergeNodeTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeMergeNodeTag" />.
		/// </summary>
		public static implicit operator FeMergeNodeTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeMergeNodeTag" />.
		/// </summary>
		public static FeMergeNodeTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FeMergeNodeTag(element);
		}
		#endregion
	}
}
