using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeMorphologyTag".
	/// </summary>
	///<remarks>Depending on the operator, the filter morphs the drawing by either expanding or shrinking the drawing.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="femorphology", TypeName="FeMorphologyTag")]
	public class FeMorphologyTag : Adapter
	{
		/// <summary>
		/// Creates a new FeMorphologyTag.
		/// </summary>
		protected FeMorphologyTag()
		{
		}
		/// <summary>
		/// Creates a new FeMorphologyTag.
		/// </summary>
		public FeMorphologyTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "femorphologytag", the TypeName in lower case, not the Path
				// value "femorphology". A new array is created on each read.
				return new string[] { "femorphologytag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeMorphologyTag" />.
		/// </summary>
		public static implicit operator FeMorphologyTag(string path)
		{
			// The path lookup runs during the conversion, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeMorphologyTag" />.
		/// </summary>
		public static FeMorphologyTag FromPath(string path)
		{
			// There is no check on path here. Null or unknown paths are left to Element.FromPath.
			return new FeMorphologyTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeMorphologyTag" />.
		/// </summary>
		public static implicit operator FeMorphologyTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeMorphologyTag" />.
		/// </summary>
		public static FeMorphologyTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a fresh wrapper. Instances are never shared.
			return new FeMorphologyTag(element);
		}
		#endregion
	}
}
