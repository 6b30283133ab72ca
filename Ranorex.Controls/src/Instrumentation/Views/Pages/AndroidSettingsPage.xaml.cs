/*
 * Code-behind for a settings page that edits the view model's InstrumentApkOptions in a WinForms
 * PropertyGrid. The setup waits for Loaded, and only happens when the DataContext is an
 * AndroidSettingsPageViewModel. Save calls SaveOptions when that view model is present and then
 * closes the window. Cancel closes it without saving.
 */
using Ranorex.Controls.Instrumentation.ViewModels.Pages;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class AndroidSettingsPage
    {
        public AndroidSettingsPage()
        {
            InitializeComponent();
            Loaded += InitializeData;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is AndroidSettingsPageViewModel viewModel)
            {
                viewModel.SaveOptions();
            }

            CloseWindow();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void InitializeData(object sender, RoutedEventArgs e)
        {
            if (DataContext is AndroidSettingsPageViewModel viewModel)
            {
                // The theme is applied to the grid and its child controls before the options are
                // shown.
                Ranorex.Controls.WinFormsTheme.WinFormsThemeManager.Apply(dataPropertyGrid, recursive: true);

                dataPropertyGrid.SelectedObject = viewModel.InstrumentApkOptions;
                dataPropertyGrid.ToolbarVisible = false;
                SetLabelColumnWidth(dataPropertyGrid, 350);
            }
        }

        /// <summary>
        /// Only closes when the page is the direct content of a Window; if it is nested deeper,
        /// Parent is not a Window and nothing happens.
        /// </summary>
        private void CloseWindow()
        {
            // Find the containing window and close it
            var parentWindow = Parent as Window;
            parentWindow?.Close();
        }

        /// <summary>
        /// Moves the PropertyGrid's label splitter through its non-public gridView field and
        /// MoveSplitterTo method. If either member is absent, the null checks turn this into a
        /// no-op.
        /// </summary>
        private void SetLabelColumnWidth(System.Windows.Forms.PropertyGrid grid, int width)
        {
            object gridView = grid?.GetType().GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(grid);
            var method = (gridView as System.Windows.Forms.Control)?.GetType().GetMethod("MoveSplitterTo", BindingFlags.Instance | BindingFlags.NonPublic);
            method?.Invoke(gridView, new object[] { width });
        }
    }
}
