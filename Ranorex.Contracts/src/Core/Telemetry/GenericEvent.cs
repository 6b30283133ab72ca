/*
 * Describes one telemetry event. Its name is fixed at construction. A trigger, an optional numeric
 * value, ten free string parameters and metadata can all be set afterwards.
 */
using Ranorex.Common.Validation;


namespace Ranorex.Contracts.Core.Telemetry
{
    internal class GenericEvent
    {
        public GenericEvent(string eventName)
        {
            // The name passes through CheckNotNull before it is stored, and it can't change later.
            EventName = eventName.CheckNotNull(nameof(eventName));
        }

        public string EventName { get; }

        public string Trigger { get; set; }

        /// <summary>
        /// This is nullable, so an event can be tracked with no value at all.
        /// </summary>
        public int? Value { get; set; }

        public string Param1 { get; set; }

        public string Param2 { get; set; }

        public string Param3 { get; set; }

        public string Param4 { get; set; }

        public string Param5 { get; set; }

        public string Param6 { get; set; }

        public string Param7 { get; set; }

        public string Param8 { get; set; }

        public string Param9 { get; set; }

        public string Param10 { get; set; }

        public string Metadata { get; set; }
    }
}
