/*
 * Yields OnValue when IsOn is true and OffValue otherwise, chosen once when the XAML is loaded.
 */
using System;
using System.Windows.Markup;

namespace Ranorex.Controls.Wpf.Markup
{
    [MarkupExtensionReturnType(typeof(object))]
    public class Switch : MarkupExtension
    {
        #region IsOn
        public bool IsOn { get; set; }
        #endregion

        #region OffValue
        public object OffValue { get; set; }
        #endregion

        #region OnValue
        public object OnValue { get; set; }
        #endregion

        #region Methods
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // This is not a binding, so changing IsOn after the value was provided does not update
            // the target.
            return IsOn ? OnValue : OffValue;
        }
        #endregion
    }
}
