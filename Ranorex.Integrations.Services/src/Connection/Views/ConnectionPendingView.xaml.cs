/*
 * Code-behind for the WPF user control that shows the pending connection step; its constructor
 * only loads the control's XAML-defined content through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Ranorex.Integrations.Services.Connection.Views
{
    /// <summary>
    /// Interaction logic for ConnectionPendingView.xaml
    /// </summary>
    [SuppressMessage("IntegrationTests", "UnusedVariable", Justification = "The fields are being used")]
    public partial class ConnectionPendingView : UserControl
    {
        public ConnectionPendingView()
        {
            InitializeComponent();
        }
    }
}
