/*
 * A repository entry that is itself a folder and reports whether it is rooted.
 */
namespace Ranorex.Core.Repository
{
  internal interface IRepositoryFolder : IRepositoryEntry
	{
		bool IsRooted { get; }
	}

}
