/*
 * Holds the iOS signing settings (p12 path, encrypted p12 password bytes and provisioning profile
 * path) in the core configuration under three "Mobile" keys. The static constructor captures the
 * current configuration and registers each key. Getters fall back to a default with a logged
 * warning when a value cannot be read. Setters write the value and immediately try to persist user
 * settings.
 */
using NLog;
using System;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    internal static class IosInstrumentationConfig
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        
        private static readonly string p12Param         = "plugin.mobile.ios.p12path";
        private static readonly string p12PasswordParam = "plugin.mobile.ios.p12password";
        private static readonly string provisionParam   = "plugin.mobile.ios.provisionpath";

        /// <summary>
        /// Captured once in the static constructor, so every property uses that configuration
        /// instance for the lifetime of the process.
        /// </summary>
        private static readonly Ranorex.Core.Configuration conf;

        static IosInstrumentationConfig()
        {
            conf = Ranorex.Core.Configuration.Current;
            // conf must be assigned before these calls, because passing P12Path and the other
            // properties reads them through GetConfigParameterSafe(conf, ...).
            Ranorex.Core.Configuration.Register(new Ranorex.Core.Configuration.CustomConfigurationParam(p12Param,         string.Empty, "Mobile", string.Empty, P12Path));
            Ranorex.Core.Configuration.Register(new Ranorex.Core.Configuration.CustomConfigurationParam(p12PasswordParam, string.Empty, "Mobile", string.Empty, P12PasswordEncrypted));
            Ranorex.Core.Configuration.Register(new Ranorex.Core.Configuration.CustomConfigurationParam(provisionParam,   string.Empty, "Mobile", string.Empty, ProvisionPath));
        }

        internal static string P12Path        {
            get{
                return GetConfigParameterSafe(conf, p12Param, string.Empty);
            }
            set{
                conf[p12Param] = value;
                conf.TrySaveToUserSettings();
            }
        }
        /// <summary>
        /// Stored as bytes, with an empty array as the default when reading fails.
        /// </summary>
        internal static byte[] P12PasswordEncrypted {
            get {
                return GetConfigParameterSafe(conf, p12PasswordParam, new byte[0]);
            }
            set {
                conf[p12PasswordParam] = value;
                conf.TrySaveToUserSettings();
            }
        }
        internal static string ProvisionPath  {
            get {
                return GetConfigParameterSafe(conf, provisionParam, string.Empty);
            }
            set {
                conf[provisionParam] = value;
                conf.TrySaveToUserSettings();
            }
        }
        
        /// <summary>
        /// Any exception from Get&lt;T&gt; is logged with the parameter name and the default, and
        /// the default is returned. A missing or wrongly typed value therefore never throws to
        /// callers.
        /// </summary>
        private static T GetConfigParameterSafe<T>(Ranorex.Core.Configuration config, string paramName, T defaultValue)
        {
            try
            {
                return config.Get<T>(paramName);
            }
            catch(Exception ex)
            {
                logger.Warn(ex, string.Format(MobileResources.ExcLoadConfigParamFailed2A, paramName, defaultValue));
                return defaultValue;
            }
        }
    }
}
