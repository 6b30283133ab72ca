using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FePointLightTag".
	/// </summary>
	///<remarks>Lighting filter primitives work together to allow ligting effects to be specified on vector drawings.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="fepointlight", TypeName="FePointLightTag")]
	public class FePointLightTag : Adapter
	{
		/// <summary>
		/// Creates a new FePointLightTag.
		/// </summary>
		protected FePointLightTag()
		{
		}
		/// <summary>
		/// Creates a new FePointLightTag.
		/// </summary>
		public FePointLightTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fepointlighttag", the TypeName in lower case. It is not the
				// Path value "fepointlight", and a new array is built on each read.
				return new string[] { "fepointlighttag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FePointLightTag" />.
		/// </summary>
		public static implicit operator FePointLightTag(string path)
		{
			// The path is resolved during the conversion, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FePointLightTag" />.
		/// </summary>
		public static FePointLightTag FromPath(string path)
		{
			// The path is not validated here. Null or unknown paths are left to Element.FromPath.
			return new FePointLightTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FePointLightTag" />.
		/// </summary>
		public static implicit operator FePointLightTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FePointLightTag" />.
		/// </summary>
		public static FePointLightTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FePointLightTag(element);
		}
		#endregion
	}
}
