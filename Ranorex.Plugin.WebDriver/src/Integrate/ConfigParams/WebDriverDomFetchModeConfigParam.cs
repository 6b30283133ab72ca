/*
 * Registers plugin.webdriver.domfetchmode, an enum setting of type FetchDomMode that defaults to
 * WhenChanged, in the WebDriver category.
 */
using Ranorex.Core;
using Ranorex.Plugin.Driver;

namespace Ranorex.Plugin.Integrate.ConfigParams
{
    internal sealed class WebDriverDomFetchModeConfigParam :
        WebDriverConfigParam
    {
        public const string FetchDomModeName = "plugin.webdriver.domfetchmode";
        /// <summary>
        /// The const enum default is boxed into the object parameter of the base constructor.
        /// </summary>
        public const FetchDomMode FetchDomModeDefaultValue = FetchDomMode.WhenChanged;

        public WebDriverDomFetchModeConfigParam() :
            base(FetchDomModeName,
                Localization.WebDriverDomFetchModeConfigParamDisplayName,
                Localization.WebDriverDomFetchModeConfigParamDescription,
                FetchDomModeDefaultValue)
        {
        }
    }
}
