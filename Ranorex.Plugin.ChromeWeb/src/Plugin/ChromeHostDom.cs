namespace Ranorex.Plugin
{
    /// <summary>
    /// The DOM of a Chromium browser, served by its message host to the plug-in.
    /// </summary>
    public class ChromeHostDom : MsgHostDom
    {
        /// <summary>
        /// Registers the host's DOM for the browser process.
        /// </summary>
        public static void RegisterRemoting(MsgService msgService, int processId)
        {
            RegisterRemoting<ChromeHostDom>("Chrome", msgService, processId);
        }
    }
}
