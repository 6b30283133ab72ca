/*
 * ShowWindow command; Restore brings a minimized or maximized window back.
 */
namespace Ranorex.Libs.WinApi
{
    enum ShowWindowCommands : int
    {
        Restore = 9
    }
}
