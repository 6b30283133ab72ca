using System;
using System.ComponentModel;
using System.Linq;

namespace Ranorex.Controls.SourceControl.Enums
{
    /// <summary>
    ///     Provides extension methods for enums.
    /// </summary>
    public static class EnumExtensionMethods
    {
        /// <summary>
        ///     Retrieves the <see cref="DescriptionAttribute" /> value from an enums value.
        /// </summary>
        /// <param name="GenericEnum">Enum.</param>
        public static string GetDescription(this Enum GenericEnum)
        {
            var memberInfo = GenericEnum.GetType().GetMember(GenericEnum.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                var customAttributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (customAttributes != null && customAttributes.Count() > 0)
                    return (customAttributes.ElementAt(0) as DescriptionAttribute).Description;
            }
            return GenericEnum.ToString();
        }
    }
}
