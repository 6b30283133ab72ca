/*
 * Prepares the Ranorex runtime for a session and collects its report output. Setup initialises
 * assemblies, clears earlier log messages, routes Ranorex reports into a shared list, loads
 * plugins, sets the process whitelist, loads the root element and disables every flavor not named
 * as active. The nested logger appends timestamped messages to that list under a lock, and
 * GetLogMessages hands out copies taken under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Resources;
using Newtonsoft.Json;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Resolver;
using Ranorex.Plugin;
using DateTime = System.DateTime;
using ListLogger = System.Collections.Generic.IList<RanorexDriver.DriverLogMessage>;

namespace RanorexDriver
{
    /// <summary>
    /// Provides access the Ranorex environment.
    /// </summary>
    public class RanorexEnv
    {
        private class DriverReportLogger : IReportLogger
        {
            private readonly ListLogger messages;

            public DriverReportLogger(ListLogger messages)
            {
                this.messages = messages;
            }

            /// <summary>
            /// The level argument is not stored, so the Level property of collected messages stays
            /// null. Timestamps are UTC in round-trip "o" format.
            /// </summary>
            public void LogText(ReportLevel level, string category, string message, bool escape,
                IDictionary<string, string> metaInfos)
            {
                var logMessage = new DriverLogMessage
                {
                    TimeStamp = DateTime.UtcNow.ToString("o"),
                    Category = category,
                    Message = message
                };
                // Locked because Ranorex may log from threads other than the one reading the list.
                lock (messages)
                {
                    messages.Add(logMessage);
                }
            }

            public void LogData(ReportLevel level, string category, string message, Object data,
                IDictionary<string, string> metaInfos)
            {
            }

            public void Start()
            {
            }

            public void End()
            {
            }

            public bool PreFilterMessages => true;
        }

        public static readonly string[] DefaultActiveFlavors =
        {
            "cefweb", "delphi", "flex", "java", "msaa", "office", "qt", "rawtext", "sap", "uia", "win32", "winforms", "wpf"
        };

        private static readonly List<DriverLogMessage> logMessages = new List<DriverLogMessage>(10000);

        private static readonly DriverReportLogger logger = new DriverReportLogger(logMessages);

        /// <summary>
        /// Configures ranorex logging.
        /// </summary>
        /// <param name="activeFlavors">array of active flavors</param>
        /// <param name="processNames">array of whitelisted processes</param>
        public static void Setup(string[] activeFlavors, string[] processNames)
        {
            // A null flavor list falls back to the full default set.
            activeFlavors = activeFlavors ?? DefaultActiveFlavors;
            AssemblyLoader.Initialize();

            lock (logMessages)
            {
                logMessages.Clear();
            }

            Report.Setup(ReportLevel.Debug, null, false);
            try
            {
                // Detaching before attaching keeps repeated Setup calls from attaching the same
                // logger twice. A failed detach, for example when nothing is attached yet, is
                // ignored.
                Report.DetachLogger(logger);
            }
            catch
            {
                // ignore
            }

            Report.AttachLogger(logger);
            PluginManager.Instance.LoadDefaultPlugins();
            Win32Flavor.Instance.WhitelistedProcesses = processNames;

            // make sure root element is loaded
            var root = ElementEngine.Instance.RootElement;
            // Reading Children forces the root's children to be enumerated once before tests
            // start.
            var elementse = root.Children;
            // configure appropriate "inspection-speed" 
            ElementEngine.Instance.TimeoutEpsilon = Duration.FromMilliseconds(20);

            // disable the flavors that are not active
            var disabledFlavors = ElementEngine.Instance.Flavors.Values
                .Where(f => !activeFlavors.Contains(f.Name))
                .ToList();

            // Flavors are disabled by name: any flavor whose name is not in activeFlavors is
            // switched off, and flavors already enabled are left as they are.
            disabledFlavors.ForEach(f => f.Enabled = false);
        }

        public static IList<DriverLogMessage> GetLogMessages()
        {
            // The count read outside the lock only sizes the new list. The copy itself is taken
            // under the lock, so callers get a snapshot.
            var clone = new List<DriverLogMessage>(logMessages.Count + 1);
            lock (logMessages)
            {
                clone.AddRange(logMessages);
            }

            return clone;
        }
    }

    public class DriverLogMessage
    {
        [JsonProperty("time")] public string TimeStamp { get; set; }

        [JsonProperty("level")] public string Level { get; set; }

        [JsonProperty("category")] public string Category { get; set; }

        [JsonProperty("message")] public string Message { get; set; }
    }
}
