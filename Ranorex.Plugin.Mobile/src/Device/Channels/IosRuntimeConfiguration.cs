using Ranorex.Plugin.Mobile.JalvaLor.Capabilities.ConfigParams;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// iOS specific Config Param set
    /// </summary>
    class IosRuntimeConfiguration : DeviceRuntimeConfiguration
    {
        /// <summary>
        /// Private, so instances come only from CreateFromConfig.
        /// </summary>
        private IosRuntimeConfiguration()
        { }

        /// <summary>
        /// Max Table Cell Count
        /// </summary>
        public int MaxTableCellCount { set { SetSetting(MaxCollectionViewCellCountParam.ParamName, value); } }

        /// <summary>
        /// Factory method to create a IosRuntimeConfiguration from current values in <see cref="MobilePluginConfig"/>
        /// </summary>
        /// <returns>a new <see cref="IosRuntimeConfiguration"/></returns>
        public static IosRuntimeConfiguration CreateFromConfig()
        {
            // Values are read from the plugin config at call time, so later config changes need a
            // new instance.
            return new IosRuntimeConfiguration
            {
                MaxTableCellCount = JalvaLor.MobilePluginConfig.MaxTableCellCount
            };
        }
    }
}
