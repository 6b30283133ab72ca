/*
 * Represents the top of the report activity tree. It starts with zero duration, uses its creation
 * time as the begin time, rolls its children's statuses into one overall result, and writes
 * run-wide attributes onto the root XML element: user, version, timestamps, timeout factor, run id
 * and host details. Host details come from an IEndpointReportInformation chosen at construction.
 * NewDefaultRoot asks EndpointInfoFactory, which returns a live view of the remote plugin
 * service's active endpoint. If DisableEndpointInfo was called before that, it returns a fixed
 * object that reports the local host instead.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Common;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    using DateTime = System.DateTime;
    internal sealed class RootActivity : Activity
    {
        /// <summary>
        /// Decides which host facts reach the report: IsOnLocalHost chooses between local machine
        /// details and only HostDisplayString.
        /// </summary>
        internal interface IEndpointReportInformation
        {
            string HostDisplayString { get; }
            bool  IsOnLocalHost      { get; }
        }

        /// <summary>
        /// Written with DateTime.Now at print time, so its value is the moment DecorateXml runs,
        /// not a stored end time.
        /// </summary>
        internal const string EndTimeAttrName = "endtime";

        private readonly IEndpointReportInformation endpointInformation;
        /// <summary>
        /// Both default to empty; a null assigned later is written as empty by DecorateXml.
        /// </summary>
        public string RunId { get; set; } = string.Empty;
        public string SutVersion { get; set; } = string.Empty;

        protected override string TypeName { get; } = "root";

        internal static RootActivity NewDefaultRoot()
        {
            return new RootActivity(EndpointInfoFactory.CreateNew());
        }

        internal static RootActivity __ForTestingOnly__(IEndpointReportInformation info)
        {
            return new RootActivity(info);
        }

        /// <summary>
        /// Sets a static flag that nothing here resets, so every NewDefaultRoot called afterwards
        /// gets NoEndpointInfo and never reaches RemotePluginService.Instance.
        /// </summary>
        internal static void __DisableElementEngineStartup_InConstructor__()
        {
            EndpointInfoFactory.DisableEndpointInfo();
        }

        private RootActivity(IEndpointReportInformation endpointInformation)
            : base(Duration.Zero)
        {
            // Checked here so that PrintEndpointSpecificInfo can dereference the field without a
            // null test.
            this.endpointInformation = endpointInformation.CheckNotNull(nameof(endpointInformation));
        }

        private static class EndpointInfoFactory
        {
            private static bool disabled;

            public static void DisableEndpointInfo()
            {
                disabled = true;
            }

            public static IEndpointReportInformation CreateNew()
            {
                if (disabled)
                {
                    return new NoEndpointInfo();
                }

                return new LatestEndpointInformation(RemotePluginService.Instance);
            }
        }

        /// <summary>
        /// Caches the service's host state and refreshes it on each ActiveRootChanged event, so a
        /// report printed later reflects the endpoint active at the most recent change.
        /// </summary>
        private sealed class LatestEndpointInformation : IEndpointReportInformation
        {
            private readonly IRemotePluginService service;

            public bool IsOnLocalHost { get; private set; }
            public string HostDisplayString { get; private set; }

            public LatestEndpointInformation(IRemotePluginService service)
            {
                this.service = service;
                // Filled before subscribing so both properties hold values even if no change event
                // ever fires.
                UpdateRemoteInfo();
                this.service.ActiveRootChanged.Subscribe(RemoteChanged);
            }

            private void RemoteChanged(object sender, EventArgs __)
            {
                UpdateRemoteInfo();
            }

            private void UpdateRemoteInfo()
            {
                IsOnLocalHost = service.IsOnLocalHost;
                var remote = service.ActiveRemote;
                // Falls back to "Unknown" when there is no active remote or that remote has no
                // endpoint.
                HostDisplayString = remote.HasValue && remote.Value.Endpoint.HasValue
                    ? ((IRemoteEndpoint)remote.Value.Endpoint.Value).DisplayText
                    : "Unknown";
            }
        }

        /// <summary>
        /// Claims to be local, so PrintEndpointSpecificInfo takes the local branch and reads this
        /// machine's details.
        /// </summary>
        private class NoEndpointInfo : IEndpointReportInformation
        {
            public string HostDisplayString => string.Empty;
            public bool   IsOnLocalHost     => true;
        }

        public override DateTime BeginTime => timestamp;
        /// <summary>
        /// Falls back to the fixed script caption when no standalone module name was set.
        /// </summary>
        public override string DetailMessage => StandaloneModuleName ?? "Ranorex Testscript";

        internal string StandaloneModuleName { get; set; }
        internal override string PathName => string.Empty;

        /// <summary>
        /// Counts first, then derives status: with children Success and Failed the root becomes
        /// Failed, with only Success children it becomes Success, and with no Activity children the
        /// status is left unchanged.
        /// </summary>
        internal void CalculateOverallResult()
        {
            CalculateTotalErrorAndWarningCount();

            var childActivities = Children.OfType<Activity>();
            if (childActivities.Any())
                Status = childActivities.Any((ca) => ca.Status == ActivityStatus.Failed)
                             ? ActivityStatus.Failed
                             : ActivityStatus.Success;

            // An aborted run with no failed test case is still reported as failed, with the failed
            // count forced to 1 so totals agree with the status.
            if (TestSuiteRunner.RunAborted && TotalFailedTestCaseCount == 0)
            {
                Status = ActivityStatus.Failed;
                TotalFailedTestCaseCount = 1;
            }
        }

        protected override void DecorateXml(XmlPrinter printer)
        {
            printer.Attribute("user", Environment.UserName)
                   .Attribute("rxversion", RanorexEnvironment.FormatVersionName("", 4));

            PrintEndpointSpecificInfo(printer);

            // The timestamp goes out twice: in local time formatted with the current culture, and
            // in UTC using the invariant sortable "s" pattern (yyyy-MM-ddTHH:mm:ss) for machine
            // parsing.
            printer.Attribute(nameof(timestamp), timestamp.ToString())
                   .Attribute(
                        n: "timestampiso",
                        value: timestamp.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture))
                   .Attribute(EndTimeAttrName, DateTime.Now.ToString())
                   .Attribute("timeoutfactor",
                        Configuration.Current.Adapter.TimeoutFactor.ToString(provider: CultureInfo.InvariantCulture))
                   .Attribute("runid", RunId ?? string.Empty)
                   .Attribute("sutversion", SutVersion ?? string.Empty);

            // The module attribute appears only when a standalone module name was set.
            if (StandaloneModuleName != null)
                printer.Attribute("module", StandaloneModuleName);
        }

        /// <summary>
        /// Both branches write the same seven attribute names; a remote endpoint gets its display
        /// string as host and "-" for the six machine-specific values.
        /// </summary>
        private void PrintEndpointSpecificInfo(XmlPrinter printer)
        {
            if (endpointInformation.IsOnLocalHost)
            {
                // VirtualScreen spans all monitors, so two 1920x1080 screens side by side give
                // "3840x1080".
                var screenBounds = SystemInformation.VirtualScreen;
                printer
                    .Attribute("host", Environment.MachineName)
                    .Attribute("osversion", HostMachineInformation.GetOSVersionString())
                    .Attribute("runtimeversion", Environment.Version.ToString())
                    .Attribute("procarch", HostMachineInformation.GetProcessArchitecture())
                    .Attribute("oslanguage", CultureInfo.InstalledUICulture.Name)
                    .Attribute("dtnlanguage", CultureInfo.CurrentCulture.Name)
                    .Attribute("screenresolution", screenBounds.Width + "x" + screenBounds.Height);
            }
            else
            {
                const string noValue = "-";
                printer.Attribute("host", endpointInformation.HostDisplayString)
                       .Attribute("osversion", noValue)
                       .Attribute("runtimeversion", noValue)
                       .Attribute("procarch", noValue)
                       .Attribute("oslanguage", noValue)
                       .Attribute("dtnlanguage", noValue)
                       .Attribute("screenresolution", noValue);
            }
        }

        /// <summary>
        /// Initialized when the instance is created, before the constructor body runs, so BeginTime
        /// is the construction time.
        /// </summary>
        private DateTime timestamp = DateTime.Now;
    }
}
