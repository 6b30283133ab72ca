using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeImageTag".
	/// </summary>
	///<remarks>The feImage filter primitive fills the filter primitive subregion with the result of another vector image without applying any other filter effects.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="feimage", TypeName="FeImageTag")]
	public class FeImageTag : Adapter
	{
		/// <summary>
		/// Creates a new FeImageTag.
		/// </summary>
		protected FeImageTag()
		{
		}
		/// <summary>
		/// Creates a new FeImageTag.
		/// </summary>
		public FeImageTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "feimagetag", the TypeName in lower case, not the Path value
				// "feimage". A new array is made on each read.
				return new string[] { "feimagetag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeImageTag" />.
		/// </summary>
		public static implicit operator FeImageTag(string path)
		{
			// The path is resolved as part of the conversion, so any lookup error surfaces at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeImageTag" />.
		/// </summary>
		public static FeImageTag FromPath(string path)
		{
			// There is no path check here. Null or unknown paths are left to Element.FromPath.
			return new FeImageTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeImageTag" />.
		/// </summary>
		public static implicit operator FeImageTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeImageTag" />.
		/// </summary>
		public static FeImageTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Instances are not reused.
			return new FeImageTag(element);
		}
		#endregion
	}
}
