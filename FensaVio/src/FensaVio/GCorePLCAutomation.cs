/*
 * Gives every caller one shared GCoreServerHelper, created lazily on the first read of the static
 * property.
 */
namespace FensaVio
{
    public class GCorePLCAutomation
    {
        /// <summary>
        /// Stays null until the property getter first runs.
        /// </summary>
        private static GCoreServerHelper gcoreServerHelper;

        public GCorePLCAutomation()
        {
        }

        public static GCoreServerHelper GCoreServerHelper
        {
            get
            {
                if (gcoreServerHelper == null)
                {
                    gcoreServerHelper = new GCoreServerHelper();
                }
                return gcoreServerHelper;
            }
        }
    }
}
