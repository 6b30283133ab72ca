/*
 * Tab strip whose buttons switch the active settings tab on a view model reached through
 * DataContext. The update button's label is a bindable dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Controls.Instrumentation.Models;

namespace Ranorex.Controls.Instrumentation.Views.InstrumentationSettingsControl
{
    public partial class TabSelectorControl : UserControl
    {
        /// <summary>
        /// Defaults to "Update Service" when nothing sets or binds the property.
        /// </summary>
        public static readonly DependencyProperty UpdateServiceButtonTextProperty = DependencyProperty.Register(
            "UpdateServiceButtonText", typeof (string), typeof (TabSelectorControl),
            new PropertyMetadata("Update Service"));

        public TabSelectorControl()
        {
            InitializeComponent();
        }

        public string UpdateServiceButtonText
        {
            // The CLR wrapper goes through GetValue and SetValue, so bindings and styles that
            // write the dependency property directly stay consistent with it.
            get { return (string)GetValue(UpdateServiceButtonTextProperty); }
            set { SetValue(UpdateServiceButtonTextProperty, value); }
        }

        private void webTestingButton_Click(object sender, RoutedEventArgs e)
        {
            // When DataContext is null or not an IMultiTabViewModel, the click does nothing.
            var viewModel = DataContext as IMultiTabViewModel;
            if (viewModel != null)
            {
                viewModel.ActiveSetingsTab = SettingsTab.MobileWebTesting;
            }
        }

        private void appTestingButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as IMultiTabViewModel;
            if (viewModel != null)
            {
                // Same pattern as the other buttons, selecting MobileAppTesting.
                viewModel.ActiveSetingsTab = SettingsTab.MobileAppTesting;
            }
        }

        private void updateServiceButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as IMultiTabViewModel;
            if (viewModel != null)
            {
                // Same pattern, selecting the UpdateService tab.
                viewModel.ActiveSetingsTab = SettingsTab.UpdateService;
            }
        }
    }
}
