/*
 * Code-behind for the tree diff part view, which only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Tools.ViewModels.Implementations.Runtime;

namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Interaction logic for TreeDiffPartView.xaml
    /// </summary>
    public partial class TreeDiffPartView : UserControl
    {
        public TreeDiffPartView()
        {
            InitializeComponent();
        }
    }
}
