namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Picks the framework strategy of a tab.
    /// </summary>
    internal interface IFrameworkStrategyFactory
    {
        IFrameworkStrategy Create(CefFramework framework, ReplaceSourceFlavor? sourceFlavor);
    }
}
