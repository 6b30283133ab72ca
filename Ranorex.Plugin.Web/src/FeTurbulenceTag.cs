using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeTurbulenceTag".
	/// </summary>
	///<remarks>Calculates Perlin turbulance and fractal noise which are used to create clouds cloth or other natural textures.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="feturbulence", TypeName="FeTurbulenceTag")]
	public class FeTurbulenceTag : Adapter
	{
		/// <summary>
		/// Creates a new FeTurbulenceTag.
		/// </summary>
		protected FeTurbulenceTag()
		{
		}
		/// <summary>
		/// Creates a new FeTurbulenceTag.
		/// </summary>
		public FeTurbulenceTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "feturbulencetag", the TypeName in lower case, not the Path
				// value "feturbulence". A new array is built on every read.
				return new string[] { "feturbulencetag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeTurbulenceTag" />.
		/// </summary>
		public static implicit operator FeTurbulenceTag(string path)
		{
			// The path lookup runs during the conversion, so its errors surface where the string
			// is assigned.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeTurbulenceTag" />.
		/// </summary>
		public static FeTurbulenceTag FromPath(string path)
		{
			// The path is passed on unchecked. Null or unknown paths are left to Element.FromPath.
			return new FeTurbulenceTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeTurbulenceTag" />.
		/// </summary>
		public static implicit operator FeTurbulenceTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeTurbulenceTag" />.
		/// </summary>
		public static FeTurbulenceTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a fresh wrapper. Nothing is cached.
			return new FeTurbulenceTag(element);
		}
		#endregion
	}
}
