/*
 * Declares an integer configuration parameter in the Mobile category, keyed by ParamName,
 * defaulting to 50 and passing each value through Validate.
 */
using static Ranorex.Core.Configuration;
namespace Ranorex.Plugin.Mobile.JalvaLor.Capabilities.ConfigParams
{
    internal sealed class MaxCollectionViewCellCountParam : CustomConfigurationParam
    {
        public static readonly string ParamName = "plugin.mobile.ios.maxcollectionviewvcellcount";
        internal const int ParamDefaultValue = 50;

        public MaxCollectionViewCellCountParam() : base(ParamName,
            MobileResources.DispMaxCollectionViewCellCount, 
            "Mobile", 
            MobileResources.DescMaxCollectionViewCellCount,
            ParamDefaultValue,
            Validate)
        {
        }

        /// <summary>
        /// Unboxes the value as an int: -1 and above pass through and anything below -1 becomes 50.
        /// Anything that is not a boxed int, including null, makes the cast throw and also yields
        /// 50, so -5 gives 50 and 0 stays 0.
        /// </summary>
        private static object Validate(object source)
        {
            try
            {
                var s = (int)source;
                if (s < -1)
                {
                    s = ParamDefaultValue;
                }
                return s;
            }
            catch
            {
                return ParamDefaultValue;
            }
        }
    }
}
