using System;
using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
    sealed internal class ConnectTimeoutParam : CustomConfigurationParam
    {
        public ConnectTimeoutParam()
            : base(ConnectTimeoutParam.ParamName, ParamDisplayName, "Mobile",
            MobileResources.DescConnectTimeout,
            ParamDefaultValue, Validate)
        {
        }

        /// <summary>
        /// Validates the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        private static object Validate (object source)
        {
            try
            {
                Duration asDuration = (Duration)source;
                return asDuration.Milliseconds >= 0 ? asDuration : ParamDefaultValue;
            }
            catch { return ParamDefaultValue; }
        }

        /// <summary>
        /// The name of the connect timeout parameter.
        /// </summary>
        public const string ParamName = "plugin.mobile.android.ConnectTimout";
        /// <summary>
        /// The default value of the connect timeout, set to 30 seconds.
        /// </summary>
        public readonly static Duration ParamDefaultValue = new Duration(TimeSpan.FromSeconds(30));

        public const string ParamDisplayName = "Connect timeout";
    }
}
