/*
 * Lists the merge file kinds, with Unknown as the zero default.
 */
namespace Ranorex.Tools.Logic.Merging
{
	enum FileType
	{
		Unknown = 0,
		TestSuite,
		Repository,
		MsBuildProj
	}
}
