/*
 * Names the three merge sides, mine, base and theirs, with Mine as zero.
 */
namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
	public enum DiffSide
	{
		Mine = 0,
		Base,
		Theirs
	}
}
