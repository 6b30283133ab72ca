using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeFuncGTag".
	/// </summary>
	///<remarks>The feFuncG element defines the transfer function of the green component in the feComponentTransfer filter primitive.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="fefuncg", TypeName="FeFuncGTag")]
	public class FeFuncGTag : Adapter
	{
		/// <summary>
		/// Creates a new FeFuncGTag.
		/// </summary>
		protected FeFuncGTag()
		{
		}
		/// <summary>
		/// Creates a new FeFuncGTag.
		/// </summary>
		public FeFuncGTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fefuncgtag", the TypeName in lower case. It is not the Path
				// value "fefuncg", so renaming one does not rename the other.
				return new string[] { "fefuncgtag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeFuncGTag" />.
		/// </summary>
		public static implicit operator FeFuncGTag(string path)
		{
			// The path is looked up during the conversion itself, so lookup failures appear at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeFuncGTag" />.
		/// </summary>
		public static FeFuncGTag FromPath(string path)
		{
			// There is no check on path here. Null or unknown paths go straight to
			// Element.FromPath.
			return new FeFuncGTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeFuncGTag" />.
		/// </summary>
		public static implicit operator FeFuncGTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeFuncGTag" />.
		/// </summary>
		public static FeFuncGTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a fresh wrapper. Instances are never reused.
			return new FeFuncGTag(element);
		}
		#endregion
	}
}
