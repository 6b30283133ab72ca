using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeOffsetTag".
	/// </summary>
	///<remarks>The feOffset filter primitive shifts the input image by the given horizontal and vertical offsets.</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="feoffset", TypeName="FeOffsetTag")]
	public class FeOffsetTag : Adapter
	{
		/// <summary>
		/// Creates a new FeOffsetTag.
		/// </summary>
		protected FeOffsetTag()
		{
		}
		/// <summary>
		/// Creates a new FeOffsetTag.
		/// </summary>
		public FeOffsetTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "feoffsettag", the TypeName in lower case, not the Path value
				// "feoffset". A new array is built on every read.
				return new string[] { "feoffsettag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeOffsetTag" />.
		/// </summary>
		public static implicit operator FeOffsetTag(string path)
		{
			// Assigning a string resolves the path at once, so lookup errors appear at the
			// assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeOffsetTag" />.
		/// </summary>
		public static FeOffsetTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FeOffsetTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeOffsetTag" />.
		/// </summary>
		public static implicit operator FeOffsetTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeOffsetTag" />.
		/// </summary>
		public static FeOffsetTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper. Nothing is cached.
			return new FeOffsetTag(element);
		}
		#endregion
	}
}
