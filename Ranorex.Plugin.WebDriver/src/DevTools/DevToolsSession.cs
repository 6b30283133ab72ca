/*
 * Wraps a Selenium DevTools session behind IDevToolsSession and hands it back only as object, so
 * callers must cast it.
 */
using Ranorex.Core.Remoting.Web;

namespace Ranorex.Plugin.DevTools
{
    public class DevToolsSession : IDevToolsSession
    {
        private readonly global::OpenQA.Selenium.DevTools.DevToolsSession session;

        public DevToolsSession(global::OpenQA.Selenium.DevTools.DevToolsSession session)
        {
            this.session = session;
        }

        public object GetBrowserSession()
        {
            return session;
        }
    }
}
