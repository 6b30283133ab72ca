/*
 * Logging contract with only two levels, warning and information.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    internal interface IMobileLogger
    {
        void LogWarning(string message);
        void LogInfo(string message);
    }
}
