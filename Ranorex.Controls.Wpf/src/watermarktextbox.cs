/*
 * A TextBox that adds a Watermark string property, empty by default, and looks up its own default
 * style by type so its template can show that text.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Mvvm.Converters;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.Wpf
{
    public class WatermarkTextBox : TextBox
    {
        /// <summary>
        /// Derived types can change the default through OverrideMetadata, as SearchTextBox does.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark",
            typeof(string),
            typeof(WatermarkTextBox),
            new PropertyMetadata("")
        );

        static WatermarkTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(WatermarkTextBox),
                new FrameworkPropertyMetadata(typeof(WatermarkTextBox))
            );
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public WatermarkTextBox() : base()
        {

        }
    }
}
