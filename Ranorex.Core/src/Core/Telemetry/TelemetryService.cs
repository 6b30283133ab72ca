/*
 * Adapts the ITelemetry interface to a telemetry client: generic events are wrapped in a lambda
 * and converted lazily, and core events are forwarded to the client's CoreEvents.
 */
using Ranorex.Common.Validation;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Libs.LightInject;

namespace Ranorex.Core.Telemetry;

internal class TelemetryService: ITelemetry
{
    private readonly ITelemetryClient client;
    public TelemetryService(ITelemetryClient client) => this.client = client.CheckNotNull(nameof(client));

    /// <summary>
    /// ToEvent runs only when the client invokes the creator, so conversion cost and errors land on
    /// the client's background path.
    /// </summary>
    public void Track(GenericEvent e) => client.Track(() => e.ToEvent());
    public void Track(CoreEvent e) => client.CoreEvents.Track(e);
}
