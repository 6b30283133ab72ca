using System;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// Specify this attribute on a class derieved from RepoGenBaseFolder.RepoItemInfo
	/// or a property of type RepoGenBaseFolder.RepoItemInfo to specify the 
	/// global unique id of the repository item.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class RepositoryItemInfoAttribute : Attribute
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="guid">Unique id of the repository item info.</param>
		public RepositoryItemInfoAttribute(string guid)
		{
			this.Guid = guid;
		}

		/// <summary>
		/// The unique id of the repository item info.
		/// </summary>
		public CaseInsensitiveString Guid { get; private set; }
	}
}
