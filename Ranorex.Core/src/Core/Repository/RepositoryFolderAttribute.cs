using System;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// Specify this attribute on a class derieved from RepoGenBaseFolder
	/// or a property of type RepoGenBaseFolder to specify the global
	/// unique id of the repository folder.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class RepositoryFolderAttribute : Attribute
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="guid">Unique id of the repository folder.</param>
		public RepositoryFolderAttribute(string guid)
		{
			this.Guid = guid;
		}

		/// <summary>
		/// The unique id of the repository folder.
		/// </summary>
		public CaseInsensitiveString Guid { get; private set; }
	}
}
