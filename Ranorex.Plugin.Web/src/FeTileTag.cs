using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeTileTag".
	/// </summary>
	///<remarks>Takes the input image and copies it across and down to fill the filter primitive subregion with repeated tiles.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="fetile", TypeName="FeTileTag")]
	public class FeTileTag : Adapter
	{
		/// <summary>
		/// Creates a new FeTileTag.
		/// </summary>
		protected FeTileTag()
		{
		}
		/// <summary>
		/// Creates a new FeTileTag.
		/// </summary>
		public FeTileTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fetiletag", the TypeName in lower case, not the Path value
				// "fetile". A new array is made on each read.
				return new string[] { "fetiletag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeTileTag" />.
		/// </summary>
		public static implicit operator FeTileTag(string path)
		{
			// Assigning a string resolves the path immediately, so lookup errors appear at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeTileTag" />.
		/// </summary>
		public static FeTileTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FeTileTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeTileTag" />.
		/// </summary>
		public static implicit operator FeTileTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeTileTag" />.
		/// </summary>
		public static FeTileTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FeTileTag(element);
		}
		#endregion
	}
}
