/*
 * Registers FirefoxHostDom for message-based remoting under the name "Firefox" for one process.
 */
namespace Ranorex.Plugin
{
    public class FirefoxHostDom : MsgHostDom
    {
        public static void RegisterRemoting(MsgService msgService, int processId)
        {
            RegisterRemoting<FirefoxHostDom>("Firefox", msgService, processId);
        }
    }
}
