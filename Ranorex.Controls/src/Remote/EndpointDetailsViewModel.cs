/*
 * Page for one runtime endpoint: it rejects a null endpoint, takes its title from the endpoint's
 * display name and hides the pad's action buttons.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote;

namespace Ranorex.Controls.Remote
{
    internal sealed class EndpointDetailsViewModel : PageViewModel
    {
        private readonly RuntimeEndpoint runtimeEndpoint;

        public EndpointDetailsViewModel(RuntimeEndpoint runtimeEndpoint)
        {
            this.runtimeEndpoint = runtimeEndpoint.CheckNotNull(nameof(runtimeEndpoint));
            Title = runtimeEndpoint.Info.DisplayName.Value;
        }

        public override Boolean ShowActionButtons => false;
        public RuntimeEndpoint RuntimeEndpoint => runtimeEndpoint;
    }
}
