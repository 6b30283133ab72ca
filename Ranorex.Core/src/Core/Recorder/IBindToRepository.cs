using Ranorex.Core.Repository;

namespace Ranorex.Core.Recorder
{
	/// <summary>Interface for record items that offer direct binding to element repository objects</summary>
	public interface IBindToRepository
	{
		/// <summary>Item for binding to repositories</summary>
		RepositoryItemInfo RepoItemInfo { get; }

		/// <summary>
		/// Item with path and fail time
		/// used for binding element repositories to record items
		/// </summary>
		ElementInfo Info { get; }

		/// <summary>Referenced repository</summary>
		ElementRepository Repository { get; }

		/// <summary>Specifies whether the repository item for binding is missing</summary>
		bool IsRepoItemMissing { get; }

		/// <summary>Bind to the repository item</summary>
		RepositoryEntry BindToRepository();

		/// <summary>Bind to the repository item</summary>
		RepositoryEntry BindToRepository(ElementRepository repo);
	}
}
