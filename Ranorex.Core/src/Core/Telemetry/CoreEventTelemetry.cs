/*
 * Counts how often each CoreEvent value occurs and, at session end, reports all counts once as a
 * single generic event through the injected track delegate. Track increments a counter and
 * notifies OnDataChanged. EndSession builds the event from the event version, the tracked product
 * version and the counts as JSON, then waits briefly for sending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Core.Telemetry.Util;

using Newtonsoft.Json;

using NLog;

namespace Ranorex.Core.Telemetry
{
    internal class CoreEventTelemetry : ICoreEventTelemetry, ICoreEventTelemetryDataAccess
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly string CoreEventName = nameof(CoreEvent);
        private static readonly Version CoreEventVersion = new Version(0, 0, 2);
        
        /// <summary>
        /// Takes an event factory rather than an event, so building the event is left to the
        /// delegate.
        /// </summary>
        private readonly Func<Func<IEvent>, Task> track;
        private readonly Dictionary<CoreEvent, int> data;

        public IDictionary<string, int> Data => data.ToDictionary(d => d.Key.ToString(), d => d.Value);

        private bool sessionActive = true;

        public Action OnDataChanged { private get; set; } = () => { };

        public CoreEventTelemetry(Func<Func<IEvent>, Task> track)
        {
            this.track = track;
            // Seeds every enum value with zero, so data[e]++ in Track always finds its key.
            this.data = Enum.GetValues(typeof(CoreEvent)).OfType<CoreEvent>().ToDictionary(k => k, _ => 0);
        }

        public void EndSession()
        {
            lock (data)
            {
                // Only the first call sends; the flag makes later calls no-ops.
                if (sessionActive)
                {
                    sessionActive = false;
                    // With no track delegate nothing is sent; otherwise the call blocks for at
                    // most two seconds.
                    track?.Invoke(() => new GenericEvent(CoreEventName)
                    {
                        Param1 = CoreEventVersion.ToString(3),
                        Param2 = TrackedRanorexVersion.Version,
                        Metadata = JsonConvert.SerializeObject(data)
                    }.ToEvent()).Wait(TimeSpan.FromSeconds(2));
                }
            }
        }

        public void Track(CoreEvent e)
        {
            data[e]++;
            SafeDataChanged();
        }

        private void SafeDataChanged()
        {
            try
            {
                // Handler exceptions are logged and swallowed so counting does not fail.
                OnDataChanged?.Invoke();
            }
            catch (Exception exception)
            {
                logger.Error(exception);
            }
        }
    }

    internal class NoCoreEventTelemetry : ICoreEventTelemetry
    {
        public void Track(CoreEvent e) { }
        public void EndSession() { }
    }
}
