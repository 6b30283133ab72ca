/*
 * Registers the command timeout setting under the key plugin.webdriver.commandtimeout. It is a
 * Duration that defaults to ten seconds, placed in the shared WebDriver configuration category.
 */
using System;
using Ranorex.Common;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Integrate.ConfigParams
{
    internal sealed class WebDriverCallTimeoutParam :
        WebDriverConfigParam
    {
        public const string CallTimeoutNameName = "plugin.webdriver.commandtimeout";
        /// <summary>
        /// The default is a Duration wrapping a TimeSpan, so values of this setting are handled as
        /// Duration.
        /// </summary>
        public static readonly Duration CallTimeoutDefaultValue =
            new Duration(TimeSpan.FromSeconds(10));

        public WebDriverCallTimeoutParam() :
            base(CallTimeoutNameName,
                Localization.WebDriverCommandTimeoutParamDisplayName,
                Localization.WebDriverCommadTimeoutDescription,
                    CallTimeoutDefaultValue)
        {
        }
    }
}
