using System;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// Specify this attribute on a property/method returning an image of type CompressedImage
	/// to specify the global unique id of the repository image.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	public class RepositoryImageAttribute : Attribute
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="guid">Unique id of the repository image.</param>
		public RepositoryImageAttribute(string guid)
		{
			this.Guid = guid;
		}

		/// <summary>
		/// The unique id of the repository image.
		/// </summary>
		public CaseInsensitiveString Guid { get; private set; }
	}
}
