/*
 * Holds a text prefix that goes before a launched application's process ID.
 */
namespace Ranorex.Libs
{
    internal static class GlobalConstants
    {
        internal const string AppLauncherProcessIdPrefix = "Application launched with process ID: ";
    }
}
