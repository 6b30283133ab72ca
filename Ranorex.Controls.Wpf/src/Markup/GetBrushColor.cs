using System;
using System.Windows.Markup;
using System.Windows.Media;

namespace Ranorex.Controls.Wpf.Markup
{
    /// <summary>
    /// Gets the color of the specified SolidColorBrush.
    /// </summary>
    public sealed class GetBrushColor : MarkupExtension
    {
        public SolidColorBrush SourceBrush { get; set; }

        /// <summary>
        /// SourceBrush must be set. Its color is read once, when the markup is parsed, so later
        /// changes to the brush are not followed.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return SourceBrush.Color;            
        }
    }
}
