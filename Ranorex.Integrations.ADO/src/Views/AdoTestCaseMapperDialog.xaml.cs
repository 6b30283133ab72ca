/*
 * Code-behind for the test-case mapping window, whose DataContext is expected to be a
 * TestCaseMapperViewModel. Each handler looks up the view model again from DataContext instead of
 * keeping a reference to it. Tree expansion triggers lazy loading of child nodes, and tree
 * selection builds the SelectedRight test case. Grid selection refreshes SelectedMappings, and the
 * unmap button removes one mapping after the user confirms. On closing, the user is asked whether
 * to save only when the view model's ChangeDetector reports changes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Integrations.ADO.Resources;
using Ranorex.Integrations.ADO.ViewModels;

namespace Ranorex.Integrations.ADO.Views
{
    /// <summary>
    /// Interaction logic for AdoTestCaseMapperDialog.xaml
    /// </summary>
    public partial class AdoTestCaseMapperDialog : Window
    {
        public AdoTestCaseMapperDialog()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Only items bound to a TestItem trigger loading, and the view model decides which
            // children to load for that node.
            if (sender is TreeViewItem treeItem && treeItem.DataContext is TestItem testItem)
            {
                // Trigger lazy load for children in the ViewModel
                await (DataContext as TestCaseMapperViewModel).OnNodeExpandedAsync(testItem);
            }
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selection that is not a TestItem leaves SelectedRight unchanged.
            if (e.NewValue is TestItem selectedItem)
            {
                if (DataContext is TestCaseMapperViewModel vm)
                {
                    // Only an exact, case-sensitive "Test Case" type becomes SelectedRight; any
                    // other TestItem clears it.
                    if (selectedItem.Type == "Test Case")
                    {
                        // Id must be a decimal integer string ("42" becomes 42), otherwise
                        // long.Parse throws; Labels starts as a new collection that is filled from
                        // Tags.
                        vm.SelectedRight = new TestCaseDto
                        {
                            Id = long.Parse(selectedItem.Id),
                            Title = selectedItem.Name,
                            WorkItemType = "Test Case",
                            TestSuite = selectedItem.TestSuite,
                            TestPlan = selectedItem.TestPlan,
                            Labels = new System.Collections.ObjectModel.ObservableCollection<string>()
                        };
                        if (selectedItem.Tags != null)
                        {
                            vm.SelectedRight.Labels.AddRange(selectedItem.Tags);
                        }
                    }
                    else
                    {
                        vm.SelectedRight = null;
                    }

                }
            }
        }

        private void UnmapButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                // The button sits in a mapping row, so its DataContext is the MappingEntry for
                // that row; any other context returns without doing anything.
                var item = element.DataContext as Services.Ranorex.Integrations.ADO.Mapping.MappingEntry;

                if (item == null)
                    return;

                var viewModel = this.DataContext as TestCaseMapperViewModel;
                // The format slots {0}, {1} and {2} receive AzureId, AzureTitle and LocalTitle in
                // that order, and literal backslash-n sequences become line breaks.
                string msg = string.Format(ADOIntegrationResources.UnmapConfirmation, item.AzureId, item.AzureTitle, item.LocalTitle).Replace("\\n", "\n");
                // Because of the short-circuit, the confirmation box appears only when a view
                // model is present, and the entry is removed only on Yes.
                if (viewModel != null && MessageBox.Show(msg, ADOIntegrationResources.ConfirmUnmap, MessageBoxButton.YesNo, MessageBoxImage.Question)==MessageBoxResult.Yes)
                {
                    viewModel.Mappings.Remove(item);
                    MessageBox.Show(ADOIntegrationResources.MappingRemoved, ADOIntegrationResources.UnmapComplete, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any failure to find or focus the search box is swallowed, so loading the window is
            // never interrupted.
            try
            {
                (FindName("LeftSearchBox") as TextBox)?.Focus();
            }
            catch { }
        }

        private void MappingDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = this.DataContext as TestCaseMapperViewModel;
            if (viewModel != null)
            {
                // Each change replaces SelectedMappings with a fresh snapshot of the grid's
                // current selection; every selected item must be a MappingEntry for Cast to
                // succeed.
                viewModel.SelectedMappings = new System.Collections.ObjectModel.ObservableCollection<Services.Ranorex.Integrations.ADO.Mapping.MappingEntry>(
                    MappingDataGrid.SelectedItems.Cast<Services.Ranorex.Integrations.ADO.Mapping.MappingEntry>());
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var viewModel = this.DataContext as TestCaseMapperViewModel;
            // With unchanged mappings the window closes without a prompt; with no view model, both
            // checks are skipped and it also closes.
            if (viewModel != null && !viewModel.ChangeDetector) return;
            // If the ViewModel is not available, allow closing without save prompt
            if (viewModel != null)
            {
                var result = MessageBox.Show(ADOIntegrationResources.WishToSaveMappings, ADOIntegrationResources.SaveMappings, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    // Save mappings before closing
                    if (viewModel.SaveCommand != null)
                    {
                        // SaveCommand runs synchronously with a null parameter and without a
                        // CanExecute check, and the window then closes.
                        viewModel.SaveCommand.Execute(null);
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    // Abort closing the window
                    e.Cancel = true;
                }
                // Else: result == No -> continue with closing
            }
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute hands the help address to the shell, which opens it in the default
            // browser.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://support.example/help/map-tests-to-test-cases") { UseShellExecute = true });

        }
    }
}
