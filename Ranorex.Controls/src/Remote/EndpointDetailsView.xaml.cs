/*
 * Shows the details control that the remote plugin service builds for the endpoint of the bound
 * EndpointDetailsViewModel. The control is built once, when this control loads. If no such view
 * model is bound, or the service throws InvalidOperationException, the content area is left empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls.Remote
{
    public partial class EndpointDetailsView : UserControl
    {
        private readonly Core.Remote.Service.IRemotePluginService remoteService = Core.Remote.Service.RemotePluginService.Instance;

        public EndpointDetailsView()
        {
            InitializeComponent();

            // The content is built in Loaded rather than here, so a DataContext assigned after
            // construction but before loading is picked up; later DataContext changes do not
            // rebuild it.
            Loaded += EndpointDetailsView_Loaded;
        }

        private void EndpointDetailsView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ViewModel != null)
                {
                    var detailsControl = remoteService.CreateEndpointDetails(ViewModel.RuntimeEndpoint);
                    detailsContentControl.Content = detailsControl;
                }
                else
                {
                    detailsContentControl.Content = null;
                }
            }
            catch (InvalidOperationException)
            {
                detailsContentControl.Content = null;
            }
        }

        /// <summary>
        /// Yields null when DataContext is unset or of another type, which the load handler treats
        /// as no endpoint.
        /// </summary>
        private EndpointDetailsViewModel ViewModel => DataContext as EndpointDetailsViewModel;
    }
}
