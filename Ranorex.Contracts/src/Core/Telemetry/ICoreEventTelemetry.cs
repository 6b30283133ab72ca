/*
 * Declares tracking of core events and ending the telemetry session.
 */
namespace Ranorex.Contracts.Core.Telemetry
{
    internal interface ICoreEventTelemetry
    {
        void Track(CoreEvent e);

        void EndSession();
    }
}
