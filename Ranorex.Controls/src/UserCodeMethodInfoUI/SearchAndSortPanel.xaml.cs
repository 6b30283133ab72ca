using System.Windows;
using System.Windows.Controls;
using Ranorex.Controls.Wpf;
using static Ranorex.Controls.Wpf.SearchTextBox;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    /// <summary>
    /// Interaction logic for SearchAndSortPanel.xaml
    /// </summary>
    public partial class SearchAndSortPanel : UserControl
    {

        /// <summary>
        /// Read once when the panel is constructed, so MethodViewDialog.vm must be set before the
        /// panel is created.
        /// </summary>
        private readonly MethodViewModel vm = MethodViewDialog.vm;

        public SearchAndSortPanel()
        {
            InitializeComponent();
        }

        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            //The searchTextBox determines whether there is a search term
            //If there is none, reset the search when user changes text
            if (!SearchTextBox.CanClearSearchTerm)
            {
                // An empty term makes the view model show the full list again.
                vm.CommandSearch.Execute(new SearchParams() { SearchTerm = string.Empty });
            }
        }

        private void SearchOptionsChecked_Changed(object sender, RoutedEventArgs e)
        {
            //The searchTextBox determines whether there is a search term
            //If there is one, trigger the search when the radio buttons were changed
            if (SearchTextBox.CanClearSearchTerm)
            {
                vm.CommandSearch.Execute(new SearchParams() { SearchTerm = SearchTextBox.Text });
            }
        }

        private void SortSelction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Dummy selection changed method to overwrite standard behaviour of method combobox
            SortSelction.SelectedIndex = 0;
        }
    }
}
