/*
 * Creates the debug-protocol client of one listed target.
 */
namespace Ranorex.Plugin.CefHost
{
    internal interface IChromeDebugProtocolClientFactory
    {
        ChromeDebugProtocolClient Create(TabPage tabPage);
    }
}
