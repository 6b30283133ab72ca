/*
 * Picks the rectangle strategy from the framework and source flavor. Electron, NW.js and JCEF each
 * get their own strategy. CefSharp and WebView2 get the inner-size strategy only for the Wpf
 * flavor. Every other combination falls back to the generic strategy.
 */
namespace Ranorex.Plugin.CefHost
{
    internal sealed class FrameworkStrategyFactory : IFrameworkStrategyFactory
    {
        /// <summary>
        /// The shared factory is created on first access and reused afterwards.
        /// </summary>
        internal static IFrameworkStrategyFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FrameworkStrategyFactory();
                }

                return instance;
            }
        }

        private static IFrameworkStrategyFactory instance;

        IFrameworkStrategy IFrameworkStrategyFactory.Create(CefFramework framework, ReplaceSourceFlavor? sourceFlavor)
        {
            if (framework == CefFramework.Electron)
            {
                return new ElectronFrameWorkStrategy();
            }
            else if (framework == CefFramework.NWJs)
            {
                return new NwJsFrameworkStrategy();
            }
            else if (framework == CefFramework.CefSharp || framework == CefFramework.WebView2)
            {
                // CefSharp or WebView2 with any other flavor, including null, skips this return
                // and reaches the generic strategy below.
                if (sourceFlavor == ReplaceSourceFlavor.Wpf)
                {
                    return new CefSharpFrameworkStrategy();
                }
            }
            else if (framework == CefFramework.JCEF)
            {
                return new JCefFrameworkStrategy();
            }

            return new GenericFrameworkStrategy();
        }
    }
}
