/*
 * Code-behind for the page navigator view; the constructor only builds the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Dex.Client.Panel.Views
{
    /// <summary>
    /// Interaction logic for PageNavigatorView.xaml
    /// </summary>
    public partial class PageNavigatorView
    {
        public PageNavigatorView()
        {
            InitializeComponent();
        }
    }
}
