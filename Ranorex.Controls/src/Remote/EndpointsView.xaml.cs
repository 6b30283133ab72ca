/*
 * Code-behind for the endpoint list. When the search box becomes empty, it runs the box's search
 * command with an empty, non-initial term, so clearing the text also resets the search.
 */
using System.Windows.Controls;
using Ranorex.Controls.Wpf;

namespace Ranorex.Controls.Remote
{
    public partial class EndpointsView : UserControl
    {
        public EndpointsView()
        {
            InitializeComponent();
        }

        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (searchBox.Text == string.Empty)
            {
                searchBox?.Command?.Execute(new SearchTextBox.SearchParams
                {
                    IsInitialSearch = false,
                    SearchTerm = string.Empty
                });
            }
        }
    }
}
