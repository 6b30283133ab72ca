/*
 * Declares the boolean configuration parameter "plugin.mobile.android.ForceAndroidOS" in the
 * Mobile category, off by default, with its display name and description from resources.
 */
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Mobile.JalvaLor.Capabilities.ConfigParams
{
    internal sealed class ForceAndroidOSParam : CustomConfigurationParam
    {
        public const string ParamName = "plugin.mobile.android.ForceAndroidOS";
        public const bool ParamDefaultValue = false;

        public ForceAndroidOSParam()
            : base(ParamName,
                MobileResources.ForceAndroidOS,
                "Mobile",
                MobileResources.DescForceAndroidOS,
                ParamDefaultValue)
        {
        }
    }
}
