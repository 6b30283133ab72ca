using System;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// Specify this attribute on a property of type RepoGenBaseFolder.RepoItemInfo
	/// to specify the global unique id of the repository item.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RepositoryItemAttribute : Attribute
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="guid">Unique id of the repository item.</param>
		public RepositoryItemAttribute(string guid)
		{
			this.Guid = guid;
		}

		/// <summary>
		/// The unique id of the repository item.
		/// </summary>
		public CaseInsensitiveString Guid { get; private set; }
	}
}
