using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
    /// <summary>
    /// Parameter for fetching screenshots from the Android OS.
    /// </summary>
    sealed internal class FetchAndroidOSScreenshotsParam : CustomConfigurationParam
    {
        public FetchAndroidOSScreenshotsParam()
            : base(FetchAndroidOSScreenshotsParam.ParamName,
            MobileResources.FetchAndroidOSScreenshots, "Mobile",
            MobileResources.DescFetchAndroidOSScreenshots,
            ParamDefaultValue)
        {
        }

        /// <summary>
        /// The name of the fetchScreenshot parameter.
        /// </summary>
        public const string ParamName = "plugin.mobile.android.FetchAndroidOSScreenshots";
        /// <summary>
        /// The default value of the fetchScreenshot, set to true.
        /// </summary>
        public const bool ParamDefaultValue = true;
    }
}
