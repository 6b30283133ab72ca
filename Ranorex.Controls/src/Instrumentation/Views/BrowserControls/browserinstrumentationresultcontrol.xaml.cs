/*
 * Code-behind for a WPF user control that only loads its content, which is defined in XAML,
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Ranorex.Controls.Instrumentation.Views.BrowserControls
{
    /// <summary>
    /// Interaction logic for BrowserInstrumentationResultControl.xaml
    /// </summary>
    public partial class BrowserInstrumentationResultControl : UserControl
    {
        public BrowserInstrumentationResultControl()
        {
            InitializeComponent();
        }
    }
}
