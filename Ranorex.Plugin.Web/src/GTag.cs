using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "GTag".
	/// </summary>
	///<remarks>In SVG, <br />
	///g is used to group other SVG shapes together so that they can be more easily styled and manipulated.</remarks>
	[AdapterFor("Web", Category="Basic Shapes", Path="g", TypeName="GTag")]
	public class GTag : Adapter
	{
		/// <summary>
		/// Creates a new GTag.
		/// </summary>
		protected GTag()
		{
		}
		/// <summary>
		/// Creates a new GTag.
		/// </summary>
		public GTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "gtag", the TypeName in lower case. It is not the one-letter
				// Path value "g", and a new array is built on every read.
				return new string[] { "gtag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="GTag" />.
		/// </summary>
		public static implicit operator GTag(string path)
		{
			// The path is resolved during the conversion, so lookup errors surface at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="GTag" />.
		/// </summary>
		public static GTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new GTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="GTag" />.
		/// </summary>
		public static implicit operator GTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="GTag" />.
		/// </summary>
		public static GTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new GTag(element);
		}
		#endregion
	}
}
