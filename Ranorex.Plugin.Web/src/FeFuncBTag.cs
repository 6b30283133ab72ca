using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeFuncBTag".
	/// </summary>
	///<remarks>The feFuncB element defines the transfer function of the blue component in the feComponentTransfer filter primitive.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="fefuncb", TypeName="FeFuncBTag")]
	public class FeFuncBTag : Adapter
	{
		/// <summary>
		/// Creates a new FeFuncBTag.
		/// </summary>
		protected FeFuncBTag()
		{
		}
		/// <summary>
		/// Creates a new FeFuncBTag.
		/// </summary>
		public FeFuncBTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is the TypeName in lower case, "fefuncbtag", not the Path value
				// "fefuncb". A new array is built on every read.
				return new string[] { "fefuncbtag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeFuncBTag" />.
		/// </summary>
		public static implicit operator FeFuncBTag(string path)
		{
			// Assigning a string resolves the path at once, so any lookup error is thrown at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeFuncBTag" />.
		/// </summary>
		public static FeFuncBTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FeFuncBTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeFuncBTag" />.
		/// </summary>
		public static implicit operator FeFuncBTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeFuncBTag" />.
		/// </summary>
		public static FeFuncBTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FeFuncBTag(element);
		}
		#endregion
	}
}
