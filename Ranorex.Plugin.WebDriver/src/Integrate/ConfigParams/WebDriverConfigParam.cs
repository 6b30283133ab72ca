/*
 * Base class for the plugin's custom configuration parameters. It fixes their category to
 * "WebDriver", so subclasses supply only the name, display name, description and default value.
 */
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Integrate.ConfigParams
{
    internal abstract class WebDriverConfigParam :
        CustomConfigurationParam
    {
        public WebDriverConfigParam(
            CaseInsensitiveString name,
            string displayName,
            string description,
            object defaultValue) :
            base(name,
                displayName,
                "WebDriver",
                description,
                defaultValue)
        {

        }
    }
}
