using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeSpotLightTag".
	/// </summary>
	///<remarks>Lighting filter primitives work together to allow ligting effects to be specified on vector drawings.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="fespotlight", TypeName="FeSpotLightTag")]
	public class FeSpotLightTag : Adapter
	{
		/// <summary>
		/// Creates a new FeSpotLightTag.
		/// </summary>
		protected FeSpotLightTag()
		{
		}
		/// <summary>
		/// Creates a new FeSpotLightTag.
		/// </summary>
		public FeSpotLightTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fespotlighttag", the TypeName in lower case, not the Path
				// value "fespotlight". A new array is built on every read.
				return new string[] { "fespotlighttag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeSpotLightTag" />.
		/// </summary>
		public static implicit operator FeSpotLightTag(string path)
		{
			// The conversion resolves the path at once, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeSpotLightTag" />.
		/// </summary>
		public static FeSpotLightTag FromPath(string path)
		{
			// There is no check on path here. Null or unknown paths are left to Element.FromPath.
			return new FeSpotLightTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeSpotLightTag" />.
		/// </summary>
		public static implicit operator FeSpotLightTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeSpotLightTag" />.
		/// </summary>
		public static FeSpotLightTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Instances are not reused.
			return new FeSpotLightTag(element);
		}
		#endregion
	}
}
