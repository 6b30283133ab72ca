/*
 * User control exposing a bindable HideUpdate flag that is false by default.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls.Instrumentation.Views.InstrumentationSettingsControl
{
    public partial class UpdateServiceControl : UserControl
    {
        /// <summary>
        /// Registered as a dependency property so markup or a parent can bind it; default false.
        /// </summary>
        public static readonly DependencyProperty HideUpdateProperty = DependencyProperty.Register(
            "HideUpdate", typeof (bool), typeof (UpdateServiceControl), new PropertyMetadata(false));

        public UpdateServiceControl()
        {
            InitializeComponent();
        }

        public bool HideUpdate
        {
            get { return (bool)GetValue(HideUpdateProperty); }
            set { SetValue(HideUpdateProperty, value); }
        }
    }
}
