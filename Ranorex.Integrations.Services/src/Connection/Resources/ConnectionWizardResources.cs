/*
 * Gives typed access to the connection wizard's localized strings through one ResourceManager over
 * the named resource set in this assembly. While Culture is null, the current UI culture picks the
 * language.
 */
using System.Globalization;
using System.Resources;

namespace Ranorex.Integrations.Services.Connection.Resources
{
    internal class ConnectionWizardResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Ranorex.Integrations.Services.Connection.Resources.ConnectionWizardResources", typeof(ConnectionWizardResources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ConnectionPendingInfoText => ResourceManager.GetString("ConnectionPendingInfoText", Culture);
    }
}
