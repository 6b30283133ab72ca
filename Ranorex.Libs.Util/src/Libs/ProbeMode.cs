/*
 * Names the two search strategies a ProbeOrderList can pass to CascadingDirectories.
 */
namespace Ranorex.Libs
{
    internal enum ProbeMode
    {
        IterateFileFirst,
        IterateFolderFirst
    }
}
