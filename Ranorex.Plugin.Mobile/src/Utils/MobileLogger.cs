/*
 * Adapts an NLog logger to IMobileLogger by forwarding warning and info messages; with a null
 * logger, every call does nothing.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    using NLog;

    internal class MobileLogger : IMobileLogger
    {
        private readonly Logger logger;

        public MobileLogger(Logger logger)
        {
            this.logger = logger;
        }

        public void LogWarning(string message)
        {
            if (this.logger != null)
            {
                this.logger.Warn(message);
            }
        }

        public void LogInfo(string message)
        {
            if (this.logger != null)
            {
                this.logger.Info(message);
            }
        }
    }
}
