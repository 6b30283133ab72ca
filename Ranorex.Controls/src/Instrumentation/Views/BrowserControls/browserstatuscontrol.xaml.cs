/*
 * Code-behind for a WPF user control whose only code loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Ranorex.Controls.Instrumentation.Views.BrowserControls
{
    /// <summary>
    /// Interaction logic for BrowserStatusControl.xaml
    /// </summary>
    public partial class BrowserStatusControl : UserControl
    {
        public BrowserStatusControl()
        {
            InitializeComponent();
        }
    }
}
