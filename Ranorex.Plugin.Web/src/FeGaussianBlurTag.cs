using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// The Adapter class for element type "FeGaussianBlurTag".
	/// </summary>
	///<remarks>The feGaussianBlur filter primitive uses the standard deviation for the x and y directions to blur the input image</remarks>
	[AdapterFor("Web", Category="Effect Light Source Elements", Path="fegaussianblur", TypeName="FeGaussianBlurTag")]
	public class FeGaussianBlurTag : Adapter
	{
		/// <summary>
		/// Creates a new FeGaussianBlurTag.
		/// </summary>
		protected FeGaussianBlurTag()
		{
		}
		/// <summary>
		/// Creates a new FeGaussianBlurTag.
		/// </summary>
		public FeGaussianBlurTag(Ranorex.Core.Element element) : base(element)
		{
		}
		#region Convenience methods
		/// <inheritdoc/>
		protected override string[] RequiredCapabilities
		{
			get {
				// The capability is "fegaussianblurtag", the TypeName in lower case. It differs
				// from the Path value "fegaussianblur", and a new array is created on each read.
				return new string[] { "fegaussianblurtag" };
			}
		}
		
		/// <summary>
		/// Implicit conversion from path string to <see cref="FeGaussianBlurTag" />.
		/// </summary>
		public static implicit operator FeGaussianBlurTag(string path)
		{
			// Assigning a string runs the path lookup right away, so lookup errors are thrown at
			// that assignment.
			return FromPath(path);
		}
	
		/// <summary>
		/// Conversion from path string to <see cref="FeGaussianBlurTag" />.
		/// </summary>
		public static FeGaussianBlurTag FromPath(string path)
		{
			// The path is not checked here. Null or unknown paths are left to Element.FromPath.
			return new FeGaussianBlurTag(Ranorex.Core.Element.FromPath(path));
		}
	
		/// <summary>
		/// Implicit conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeGaussianBlurTag" />.
		/// </summary>
		public static implicit operator FeGaussianBlurTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
	
		/// <summary>
		/// Conversion from <see cref="Ranorex.Core.Element" /> to <see cref="FeGaussianBlurTag" />.
		/// </summary>
		public static FeGaussianBlurTag FromElement(Ranorex.Core.Element element)
		{
			// This always returns a new wrapper around the given element. Nothing is cached.
			return new FeGaussianBlurTag(element);
		}
		#endregion
	}
}
