/*
 * Code-behind for the results view with filter; its constructor only loads the XAML-defined
 * content, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ranorex.Dex.Client.Panel.Views
{
    /// <summary>
    /// Interaction logic for ResultViewWithFilter.xaml
    /// </summary>
    public partial class ResultViewWithFilter
    {
        public ResultViewWithFilter()
        {
            InitializeComponent();
        }
    }
}
