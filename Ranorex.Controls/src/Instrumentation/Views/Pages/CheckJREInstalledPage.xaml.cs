/*
 * Starts the view model's JRE search once the page is loaded. Nothing happens if the DataContext
 * is a different type, and the search runs again on every Loaded event.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Controls.Instrumentation.Events;
using Ranorex.Controls.Instrumentation.ViewModels.Pages;

namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class CheckJREInstalledPage
    {
        public CheckJREInstalledPage()
        {
            InitializeComponent();
            Loaded += InitializeData;
        }

        private void InitializeData(object sender, RoutedEventArgs e)
        {
            if (DataContext is CheckJREInstalledPageViewModel viewModel)
            {
                viewModel.StartJRESearch();
            }
        }
    }
}
