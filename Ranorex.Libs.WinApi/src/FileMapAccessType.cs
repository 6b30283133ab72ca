/*
 * Access rights for a file mapping; only full access is defined.
 */
namespace Ranorex.Libs.WinApi
{
    enum FileMapAccessType : uint
    {
        AllAccess = 0xf001f
    }
}
