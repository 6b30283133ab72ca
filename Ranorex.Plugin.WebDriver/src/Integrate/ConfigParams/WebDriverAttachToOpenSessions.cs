/*
 * Registers the boolean setting plugin.webdriver.attachToOpenSessions, defaulting to true, in the
 * shared WebDriver configuration category. The setting has a localized display name and
 * description.
 */
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Integrate.ConfigParams
{
    internal sealed class WebDriverAttachToOpenSessions :
        WebDriverConfigParam
    {
        public const string AttachToOpenSessionsName = "plugin.webdriver.attachToOpenSessions";
        public static readonly bool AttachToOpenSeesionsDefaultValue = true;

        public WebDriverAttachToOpenSessions() :
            base(AttachToOpenSessionsName,
                Localization.AttachToOpenSessions,
                Localization.AttachToOpenSessionsDescription,
                AttachToOpenSeesionsDefaultValue)
        {

        }
    }
}
