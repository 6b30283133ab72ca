/*
 * Declares tracking for both generic events and core events.
 */
namespace Ranorex.Contracts.Core.Telemetry
{
    internal interface ITelemetry
    {
        void Track(GenericEvent e);
        void Track(CoreEvent e);
    }
}
