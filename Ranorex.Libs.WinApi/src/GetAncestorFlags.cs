/*
 * Selects the ancestor GetAncestor returns; WindowFromPoint uses GetParent to compare parents.
 */
namespace Ranorex.Libs.WinApi
{
    enum GetAncestorFlags : int
    {
        GetParent = 1,
        GetRoot = 2,
        GetRootOwner = 3
    }
}
