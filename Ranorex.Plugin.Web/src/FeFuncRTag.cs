using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeFuncRTag".
	/// </summary>
	///<remarks>The feFuncR element defines the transfer function of the red component in the feComponentTransfer filter primitive.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="fefuncr", TypeName="FeFuncRTag")]
	public class FeFuncRTag : Adapter
	{
		/// <summary>
		/// Creates a new FeFuncRTag.
		/// </summary>
		protected FeFuncRTag()
		{
		}
		/// <summary>
		/// Creates a new FeFuncRTag.
		/// </summary>
		public FeFuncRTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fefuncrtag", the TypeName in lower case, not the Path
				// "fefuncr". Each read builds a new array.
				return new string[] { "fefuncrtag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeFuncRTag" />.
		/// </summary>
		public static implicit operator FeFuncRTag(string path)
		{
			// The conversion performs the path lookup immediately, so errors show up where the
			// string is assigned.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeFuncRTag" />.
		/// </summary>
		public static FeFuncRTag FromPath(string path)
		{
			// The path is not validated here. Null or unmatched paths are handled only by
			// Element.FromPath.
			return new FeFuncRTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeFuncRTag" />.
		/// </summary>
		public static implicit operator FeFuncRTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeFuncRTag" />.
		/// </summary>
		public static FeFuncRTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FeFuncRTag(element);
		}
		#endregion
	}
}
