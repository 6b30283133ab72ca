using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeSpecularLightingTag".
	/// </summary>
	///<remarks>Lighting filter primitives work together to allow ligting effects to be specified on vector drawings.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="fespecularlighting", TypeName="FeSpecularLightingTag")]
	public class FeSpecularLightingTag : Adapter
	{
		/// <summary>
		/// Creates a new FeSpecularLightingTag.
		/// </summary>
		protected FeSpecularLightingTag()
		{
		}
		/// <summary>
		/// Creates a new FeSpecularLightingTag.
		/// </summary>
		public FeSpecularLightingTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fespecularlightingtag", the TypeName in lower case. It is not
				// the Path value "fespecularlighting", so changing one leaves the other as it is.
				// A new array is built on every read.
				return new string[] { "fespecularlightingtag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeSpecularLightingTag" />.
		/// </summary>
		public static implicit operator FeSpecularLightingTag(string path)
		{
			// Assigning a string runs the path lookup immediately, so its errors are thrown at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeSpecularLightingTag" />.
		/// </summary>
		public static FeSpecularLightingTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FeSpecularLightingTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeSpecularLightingTag" />.
		/// </summary>
		public static implicit operator FeSpecularLightingTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeSpecularLightingTag" />.
		/// </summary>
		public static FeSpecularLightingTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FeSpecularLightingTag(element);
		}
		#endregion
	}
}
