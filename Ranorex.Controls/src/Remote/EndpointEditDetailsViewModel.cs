/*
 * Page view model for editing one endpoint. It holds the endpoint and a callback for returning to
 * the previous page, titles the page with the edit header and the endpoint's display name, and
 * hides the action buttons.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote;

namespace Ranorex.Controls.Remote
{
    internal sealed class EndpointEditDetailsViewModel : PageViewModel
    {
        private readonly Action navigateBack;
        private readonly RuntimeEndpoint runtimeEndpoint;

        public EndpointEditDetailsViewModel(RuntimeEndpoint runtimeEndpoint, Action navigateBack)
        {
            this.navigateBack = navigateBack;
            // The null check must run before the title is built, since the title reads the
            // endpoint's Info.
            this.runtimeEndpoint = runtimeEndpoint.CheckNotNull(nameof(runtimeEndpoint));
            Title = $"{RemotePluginUiLocalization.EditDetailsHeader}: {runtimeEndpoint.Info.DisplayName}";
        }

        public override Boolean ShowActionButtons => false;
        public RuntimeEndpoint RuntimeEndpoint => runtimeEndpoint;
        public Action NavigateBack => navigateBack;
    }
}
