using System;
using System.Windows.Markup;

namespace Ranorex.Controls.Wpf.Markup
{
    /// <summary>
    /// Gets whether the WinForms theme is enabled
    /// </summary>
    public sealed class IsThemeManagerEnabled : MarkupExtension
    {
        /// <summary>
        /// Read once when the markup is loaded. Later changes to the theme setting do not update
        /// it.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Ranorex.Libs.FormsTheme.WinFormsTheme.IsEnabled;
        }
    }
}
