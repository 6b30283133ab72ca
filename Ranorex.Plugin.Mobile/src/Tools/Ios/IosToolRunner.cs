/*
 * Drives external iOS command-line tools (deviceid, deviceinfo and deviceapps) through
 * ProcessRunner to list USB-connected devices, read their properties, and list, install and
 * uninstall apps, and it parses the tools' console or XML output into small info objects.
 * InstrumentInternal is the main workflow. It optionally instruments an input IPA inside a temp
 * folder and copies the result to an output location. Then, if any device step is requested, it
 * enumerates devices once and runs the uninstall, deploy, browser and service steps in a fixed
 * order against the device chosen by UDID or name. Progress goes to a callback, and
 * CalculateProgress spreads the enabled steps over the range from 30 to 100 after an initial 5.
 * Compatibility problems found before deploying are appended as text to the options' "warnings"
 * entry, while hard mismatches throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using NLog;
using Ranorex.Common.Process;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils.Domain;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.Tools.Ios
{
    /// <summary>
    /// Every tool path is resolved through the single injected pathService. The static helpers
    /// receive it as a parameter, so they can run without an instance.
    /// </summary>
    internal sealed class IosToolRunner : IToolRunner, ITools
    {
        /// <summary>
        /// These three tags are matched anywhere in a deviceinfo output line. The value is then
        /// read from the character position equal to the tag's length and trimmed.
        /// </summary>
        public const string DeviceNameStartTag = "DeviceName: ";
        public const string DeviceUdidStartTag = "UniqueDeviceID: ";
        public const string DeviceVersionStartTag = "ProductVersion: ";

        /// <summary>
        /// Read the same way as the tags above. The value is later mapped to an IosCpuType by
        /// IosUtil during deployment.
        /// </summary>
        public const string DeviceCpuArchitectureTag = "CPUArchitecture: ";
        /// <summary>
        /// The single character right after the bracket is parsed as a count of the following
        /// lines, each of which names one device family.
        /// </summary>
        public const string DeviceFamiliesTag = "SupportedDeviceFamilies[";

        /// <summary>
        /// Percentage reported before instrumentation starts. GatherInfoEnd is the base from which
        /// CalculateProgress divides the remaining 70 points among the enabled phases.
        /// </summary>
        private const int GatherInfoStart = 5;
        private const int GatherInfoEnd = 30;

        /// <summary>
        /// Key in the options' AdditionalOptions dictionary under which AddWarningText accumulates
        /// deployment warnings.
        /// </summary>
        private const string WarningsKey = "warnings";
        private const string CanNotDeployText = "Application cannot be deployed to device with UDID";

        /// <summary>
        /// Stands in for the family-intersection count when the app lists no families, so the "no
        /// compatible family" check (count &lt;= 0) can't trigger.
        /// </summary>
        private const int AssumeIsCompatible = int.MaxValue;
        /// <summary>
        /// Separator between the two fields of each line printed by deviceapps --list-apps.
        /// </summary>
        private const string AppInfoSplitTag = "<|||>";

        private readonly IPathService pathService;

        /// <summary>
        /// Throws immediately on a null path service, so every later member can use the field
        /// without checking it.
        /// </summary>
        public IosToolRunner(IPathService pathService)
        {
            this.pathService = pathService ?? throw new ArgumentNullException(nameof(pathService));
        }

        /// <summary>
        /// Short-circuits in order: 64-bit registry view, 32-bit view, then the per-user package
        /// list. Each check catches its own exceptions and returns false, so this method reports
        /// false rather than throwing.
        /// </summary>
        public static bool IsITunesInstalled()
        {
            return CheckITunesInstalled64Bit() || CheckITunesInstalled32Bit() || CheckITunesWinAppInstalled();
        }

        /// <summary>
        /// The serials are the raw lines printed by deviceid -l, with empty lines dropped.
        /// </summary>
        public IList<string> GetDeviceSerials()
        {
            return GetDeviceUdids(pathService);
        }

        /// <summary>
        /// Runs deviceinfo once per listed UDID. A failure for any one device throws and aborts the
        /// whole list.
        /// </summary>
        public IList<IRemoteEndpointInformation> GetDeviceInfos()
        {
            IList<EnumerateDeviceInfo> enumerateDeviceInfos = EnumerateDevicesInternal(pathService);
            var infos = new List<IRemoteEndpointInformation>();
            foreach (var edi in enumerateDeviceInfos)
            {
                IRemoteEndpointInformation rei = DeviceInfoToEndpointInformation(edi);
                infos.Add(rei);
            }

            return infos;
        }

        /// <summary>
        /// Runs deviceid on every call and compares each UDID to the endpoint's Metadata with
        /// string.Equals. That is ordinal and case-sensitive, and it is false whenever Metadata is
        /// not an equal string. DeviceInfoToEndpointInformation stores the UDID there.
        /// </summary>
        public bool IsDeviceConnectedViaUsb(IRemoteEndpointInformation info)
        {
            if (info is null)
                return false;

            var udids = GetDeviceUdids(pathService);
            foreach (var udid in udids)
                if (udid.Equals(info.Metadata))
                    return true;

            return false;
        }

        /// <summary>
        /// A non-zero exit code throws, using stderr when it is not blank and a generic details
        /// message otherwise. The tool's own folder is passed in the list argument to
        /// RunShortProcess.
        /// </summary>
        public IList<AppInformation> GetDeviceApps(IRemoteEndpointInformation deviceInfo)
        {
            if (deviceInfo is null)
                throw new ArgumentNullException(nameof(deviceInfo));

            var deviceappsExePath = pathService.GetSpecialPath(RemotePlatform.Ios, "deviceapps.exe");
            // Metadata is converted to a string and quote-escaped, because the command line wraps
            // it in double quotes.
            var deviceapps_args = $"--udid \"{EscapeArgument(Convert.ToString(deviceInfo.Metadata))}\" --list-apps";

            var pr = new ProcessRunner(deviceappsExePath, deviceapps_args);
            var path = System.IO.Path.GetDirectoryName(deviceappsExePath);
            if (pr.RunShortProcess(false, MobilePluginConfig.UsbDiscoveryTimeout.TimeSpan, new List<string> { path }) != 0)
            {
                throw new Exception(string.Format(MobileResources.ExcFailedEnumerateIosApps1A,
                   (pr.ProcessRunError.Trim().Length > 0) ? pr.ProcessRunError : MobileResources.ExcDetailsNotAvailable));
            }

            // Each parsed line becomes an AppInformation. Lines that can't be parsed have already
            // been logged and dropped.
            var enumerateAppInfos = ParseEnumerateAppsConsoleOutput(pr.ProcessRunOutput);
            var infos = new List<AppInformation>();
            foreach (var eai in enumerateAppInfos)
            {
                var ai = EnumerateAppInfoToAppInformation(eai);
                infos.Add(ai);
            }

            return infos;
        }

        /// <summary>
        /// Uses the same tool with XML output. It returns the Path of the entry whose
        /// CFBundleIdentifier matches appPlatformName, and throws when the tool fails or no entry
        /// matches.
        /// </summary>
        public string GetLauchPathForApp(string deviceId, string appPlatformName)
        {
            var deviceappsExePath = pathService.GetSpecialPath(RemotePlatform.Ios, "deviceapps.exe");
            var deviceapps_args = $"--udid \"{EscapeArgument(deviceId)}\" --list-apps -o xml";

            var pr = new ProcessRunner(deviceappsExePath, deviceapps_args);
            var args = new List<string>();
            if (pr.RunShortProcess(false, MobilePluginConfig.UsbDiscoveryTimeout.TimeSpan, args) != 0)
            {
                throw new Exception(string.Format(MobileResources.ExcFailedToStartIosApplication2A, appPlatformName,
                    (pr.ProcessRunError.Trim().Length > 0) ? pr.ProcessRunError : MobileResources.ExcDetailsNotAvailable));
            }

            var retval = ParseLaunchPathForApp(pr.ProcessRunOutput, appPlatformName);
            if (retval is null)
                throw new Exception(string.Format(MobileResources.ExcIosAppNotFoundOnDevice1A, appPlatformName));

            return retval;
        }

        public void StartApplication(string deviceId, string bundleIdentifier)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Rejects a null or whitespace-only serial. The forwarding itself is set up by the shared
        /// controller singleton, keyed by an IosDeviceId built from the serial, and its returned
        /// handle is passed through.
        /// </summary>
        public INotifyDisposable SetupPortForwarding(string deviceSerial, int localPort, int remotePort)
        {
            if (deviceSerial is null)
                throw new ArgumentNullException(nameof(deviceSerial));

            if (string.IsNullOrEmpty(deviceSerial.Trim()))
                throw new ArgumentException(MobileResources.ExcEmptyStringNotAllowed, nameof(deviceSerial));

            return PortForwardingController.Instance.SetupForwarding(new IosDeviceId(deviceSerial), localPort, remotePort);
        }

        public void RemovePortForwarding(string deviceSerial, int localPort, int remotePort)
        {
            // Not needed.
        }

        public void CloseApplication(string deviceId, string platformAppName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both arguments must be non-null and contain a non-whitespace character. The tool is
        /// called with -u for the device and -U for the bundle, under the general tool timeout.
        /// </summary>
        public void UninstallApp(string udid, string packageName)
        {
            if (string.IsNullOrEmpty(udid) || udid.Trim().Length <= 0)
            {
                throw new ArgumentException(string.Format("Parameter 'udid' with value '{0}' is invalid.", udid), nameof(udid));
            }

            if (string.IsNullOrEmpty(packageName) || packageName.Trim().Length <= 0)
            {
                throw new ArgumentException(string.Format("Parameter 'bundleName' with value '{0}' is invalid.", packageName), nameof(packageName));
            }

            var deviceapps_exe = pathService.GetSpecialPath(RemotePlatform.Ios, "deviceapps.exe");
            var deviceapps_args = $"-u \"{EscapeArgument(udid)}\" -U \"{EscapeArgument(packageName)}\"";
            var pr = new ProcessRunner(deviceapps_exe, deviceapps_args);
            // A non-zero exit throws with the package, UDID and either stderr or a generic details
            // text.
            if (pr.RunShortProcess(false, MobilePluginConfig.GeneralToolTimeout.TimeSpan, new List<string>()) != 0)
            {
                throw new Exception(
                    string.Format(MobileResources.ExcIosFailedToUninstallApp3A, packageName, udid,
                        pr.ProcessRunError.Trim().Length > 0 ? pr.ProcessRunError : MobileResources.ExcDetailsNotAvailable));
            }
        }

        /// <summary>
        /// Same validation as UninstallApp. The install uses -i with the archive path and the
        /// longer deploy timeout.
        /// </summary>
        public void InstallApp(string udid, string archivePath)
        {
            if (string.IsNullOrEmpty(udid) || udid.Trim().Length <= 0)
            {
                throw new ArgumentException(string.Format("Parameter 'udid' with value '{0}' is invalid.", udid), nameof(udid));
            }

            if (string.IsNullOrEmpty(archivePath) || archivePath.Trim().Length <= 0)
            {
                throw new ArgumentException(string.Format("Parameter 'archivePath' with value '{0}' is invalid.", archivePath), nameof(archivePath));
            }
            var deviceapps_exe = pathService.GetSpecialPath(RemotePlatform.Ios, "deviceapps.exe");
            var deviceapps_args = $"-u \"{EscapeArgument(udid)}\" -i \"{EscapeArgument(archivePath)}\"";
            var pr = new ProcessRunner(deviceapps_exe, deviceapps_args);
            if (pr.RunShortProcess(false, MobilePluginConfig.DeployTimeout.TimeSpan, new List<string>()) != 0)
            {
                string processError = pr.ProcessRunError;
                // Stderr that starts with either prefix is replaced by a code-signing explanation.
                // The blank check below still tests the raw stderr, so blank raw output still
                // yields the generic details text.
                if(processError.StartsWith("cygwin warning:\r\n  MS-DOS") || processError.StartsWith("WARNING:"))
                {
                    processError = "APPLICATION VERIFICATION FAILED: Bad code signing. Consider that you are using a valid IPA package with valid signing data (p12, mobileprovision).";                    
                }
                throw new Exception(
                   string.Format(MobileResources.ExcIosFailedToInstallArchive3A,
                       archivePath, udid, pr.ProcessRunError.Trim().Length > 0 ? 
                       processError: MobileResources.ExcDetailsNotAvailable));
            }
        }

        public void InstrumentAppArchiveAsync()
        {
            throw new NotSupportedException(message: "Automatic instrumentation of iOS apps is not supported.");
        }

        /// <summary>
        /// Public entry point that runs the full workflow and discards the returned IosAppInfo.
        /// </summary>
        public void Instrument(IOptions options, Action<int, string> progressCallback,
            Action<Core.Messaging.Message> msgCallback)
        {
            InstrumentInternal(options, progressCallback, msgCallback);
        }

        /// <summary>
        /// The options must be IIosOptions, otherwise the cast throws InvalidCastException.
        /// Instrumentation runs first because the "[auto]" uninstall needs its bundle id and Deploy
        /// needs its output path.
        /// </summary>
        internal IosAppInfo InstrumentInternal(IOptions options, Action<int, string> progressCallback,
            Action<Core.Messaging.Message> msgCallback)
        {
            if (options is null)
                throw new ArgumentNullException(nameof(options));

            if (progressCallback is null)
                throw new ArgumentNullException(nameof(progressCallback));

            var opt = (IIosOptions)options;
            // Fixed starting percentage. Later steps report values from GatherInfoEnd upward.
            progressCallback.Invoke(GatherInfoStart, MobileResources.IosToolRunnerGatherInfoStartMsg);

            // appInfo is null when instrumentation is skipped or there is no input path. In that
            // case instrumentedIpaPath stays equal to InputPath.
            IosAppInfo appInfo = Instrument(opt, progressCallback, out string instrumentedIpaPath);

            // Devices are enumerated only when some device step is requested, because enumeration
            // starts one deviceinfo process per connected device.
            if (NeedToPerformDeviceOperation(opt))
            {
                var deviceInfos = EnumerateDevicesInternal(pathService);
                // The call order matches InstrumenationPhase, so progress rises steadily. Each app
                // is uninstalled before its deploy, and every step receives the same device list.
                Uninstall(opt, appInfo, deviceInfos, progressCallback, msgCallback);
                Deploy(opt, instrumentedIpaPath, appInfo, deviceInfos, progressCallback);
                UninstallBrowser(opt, deviceInfos, progressCallback, msgCallback);
                DeployBrowser(opt, deviceInfos, progressCallback);
                UninstallService(opt, deviceInfos, progressCallback, msgCallback);
                DeployService(opt, deviceInfos, progressCallback);
            }

            // data to extend generated mobile project
            return appInfo;
        }

        /// <summary>
        /// Runs deviceinfo for a single given UDID without listing the other devices.
        /// </summary>
        internal EnumerateDeviceInfo GetDeviceInfos(string udid)
        {
            return GetDeviceInfosInternal(pathService, udid);
        }

        /// <summary>
        /// Trimmed, case-insensitive name match. With duplicate names the first device wins, and no
        /// match throws ArgumentException.
        /// </summary>
        private static EnumerateDeviceInfo GetDeviceInfoByName(IEnumerable<EnumerateDeviceInfo> devices, string name)
        {
            var retval = devices.FirstOrDefault(
                d => d.Name.Trim().Equals(name.Trim(), StringComparison.OrdinalIgnoreCase));

            if (retval is null)
                throw new ArgumentException($"Can't find device with name '{name.Trim()}'.");

            return retval;
        }

        /// <summary>
        /// Same matching as GetDeviceInfoByName, but on the UDID. The first match wins and no match
        /// throws ArgumentException.
        /// </summary>
        private static EnumerateDeviceInfo GetDeviceByUdid(IEnumerable<EnumerateDeviceInfo> devices, string udid)
        {
            var retval = devices.FirstOrDefault(
                d => d.Udid.Trim().Equals(udid.Trim(), StringComparison.OrdinalIgnoreCase));

            if (retval is null)
                throw new ArgumentException($"Can't find device with UDID '{udid.Trim()}'.");

            return retval;
        }

        /// <summary>
        /// Builds a USB endpoint on the loopback address with default ports, marked enabled and not
        /// discoverable. The UDID goes into metadata, which is what IsDeviceConnectedViaUsb
        /// compares against.
        /// </summary>
        private static IRemoteEndpointInformation DeviceInfoToEndpointInformation(EnumerateDeviceInfo info)
        {
            return new EndpointInformation(info.Name,
                "127.0.0.1",
                EndpointInformation.DefaultDiscoveryPort,
                EndpointInformation.DefaultDevicePort,
                enabled: true,
                discoverable: false,
                platform: Platform.GetIOSDefault(),
                rct: RemoteConnectionType.Usb,
                metadata: info.Udid);
        }

        /// <summary>
        /// Only the platform and display names come from the tool output. Every other constructor
        /// argument is a fixed literal.
        /// </summary>
        private static AppInformation EnumerateAppInfoToAppInformation(EnumerateAppInfo eai)
        {
            return new AppInformation(eai.PlatformName, eai.DisplayName, 31001, "0.0.0", true, "", "");
        }

        /// <summary>
        /// Keeps the order of the deviceid output and yields one entry per UDID. An empty device
        /// list gives an empty result.
        /// </summary>
        private static IList<EnumerateDeviceInfo> EnumerateDevicesInternal(IPathService pathService)
        {
            var infos = new List<EnumerateDeviceInfo>();
            var udids = GetDeviceUdids(pathService);
            foreach (var udid in udids)
            {
                var info = GetDeviceInfosInternal(pathService, udid);
                infos.Add(info);
            }

            return infos;
        }

        /// <summary>
        /// Each non-empty line of deviceid -l output becomes one UDID, split on Environment.NewLine
        /// and not trimmed. A non-zero exit throws with stderr as the message.
        /// </summary>
        private static List<string> GetDeviceUdids(IPathService pathService)
        {
            var deviceidExePath = pathService.GetSpecialPath(RemotePlatform.Ios, "deviceid.exe");
            var deviceid_args = "-l";
            var pr = new ProcessRunner(deviceidExePath, deviceid_args);
            if (pr.RunShortProcess(false, MobilePluginConfig.UsbDiscoveryTimeout.TimeSpan, new List<string>()) != 0)
            {
                throw new Exception(pr.ProcessRunError);
            }

            return new List<string>(pr.ProcessRunOutput.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Runs deviceinfo for one UDID and parses its key/value output. A non-zero exit throws a
        /// USB enumeration error.
        /// </summary>
        private static EnumerateDeviceInfo GetDeviceInfosInternal(IPathService pathService, string udid)
        {
            var nameexeExePath = pathService.GetSpecialPath(RemotePlatform.Ios, "deviceinfo.exe");
            var deviceinfo_args = $"-u \"{EscapeArgument(udid)}\"";

            var pr = new ProcessRunner(nameexeExePath, deviceinfo_args);
            int retVal;
            if ((retVal = pr.RunShortProcess(false, MobilePluginConfig.UsbDiscoveryTimeout.TimeSpan, new List<string>())) != 0)
            {
                // Find out why it failed with return value 15: "- the user doesn't trust the host computer, or because the user doesn't exist"
                // https://developer.apple.com/library/content/technotes/tn2339/_index.html
                var error = string.IsNullOrEmpty(pr.ProcessRunError) ? string.Format(MobileResources.MsgMakeSureDevicesAreTrusted1A, retVal) : pr.ProcessRunError;
                throw new Exception(string.Format(MobileResources.ExcFailedEnumerateDevicesViaUsb1A, error));
            }

            return ParseDeviceInfosFromConsoleOutput(pr.ProcessRunOutput);
        }

        /// <summary>
        /// Backslash-escapes double quotes so the value can sit inside a quoted argument. For
        /// example, a"b becomes a\"b. Null passes through as null.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            return value?.Replace("\"", "\\\"");
        }

        /// /// <summary>
		/// Check whether iTunes is installed to speed up when we have to wait for 
		//  timeout from iOS tools.
		/// </summary>
		/// <returns></returns>
		private static bool CheckITunesWinAppInstalled()
        {
            // Looks in the current user's app package repository. Any subkey whose name starts
            // with the prefix, compared case-insensitively, counts as installed.
            try
            {
                // OpenSubKey returns null for a missing key, which is handled below. The using
                // declaration disposes the key on every return path.
                using var appKey = Registry.CurrentUser.OpenSubKey(
                                       @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\Repository\Packages");

                if (appKey is null)
                    return false;

                var subKeys = appKey.GetSubKeyNames();
                return subKeys.Any(name => name.StartsWith("AppleInc.iTunes_", StringComparison.OrdinalIgnoreCase));
            }
            catch
            {
                // if anything goes wrong just do not make any assumptions about iTunes
                return false;
            }
        }

        /// <summary>
        /// Check whether iTunes 32-bit is installed to speed up when we have to wait for 
        //  timeout from iOS tools.
        /// </summary>
        /// <returns></returns>
        private static bool CheckITunesInstalled32Bit()
        {
            // Checks the 32-bit registry view of HKEY_LOCAL_MACHINE. Any exception is reported as
            // not installed.
            try
            {
                return RegistryHelper.HasRegKey32(RegistryHelper.RegHive.HKEY_LOCAL_MACHINE, @"Software\Apple Computer, Inc.\iTunes");
            }
            catch
            {
                // if anything goes wrong just do not make any assumptions about iTunes
                return false;
            }
        }

        private static bool CheckITunesInstalled64Bit()
        {
            try
            {
                // Same key as the 32-bit check, but read through the 64-bit registry view.
                return RegistryHelper.HasRegKey64(RegistryHelper.RegHive.HKEY_LOCAL_MACHINE, @"Software\Apple Computer, Inc.\iTunes");
            }
            catch
            {
                // if anything goes wrong just do not make any assumptions about iTunes
                return false;
            }
        }

        /// <summary>
        /// Every line is tested against every tag, and a later line with the same tag overwrites an
        /// earlier value. Fields never seen stay empty, and the version stays 0.0. A malformed
        /// version string makes the Version constructor throw.
        /// </summary>
        private static EnumerateDeviceInfo ParseDeviceInfosFromConsoleOutput(string output)
        {
            var deviceName = string.Empty;
            var udId = string.Empty;
            string cpuArch = string.Empty;
            Version iosVersion = new Version();
            var uiDeviceFamilies = new List<UiDeviceFamily>();

            var lines = output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            // Tracks the index into lines so the family block can read the lines that follow by
            // position.
            int lineNumber = 0;
            foreach (var line in lines)
            {
                if (line.IndexOf(DeviceNameStartTag) >= 0)
                {
                    deviceName = line.Substring(DeviceNameStartTag.Length).Trim();
                }

                if (line.IndexOf(DeviceUdidStartTag) >= 0)
                {
                    udId = line.Substring(DeviceUdidStartTag.Length).Trim();
                }
                
                if (line.IndexOf(DeviceVersionStartTag) >= 0)
                {
                    iosVersion = new Version(line.Substring(DeviceVersionStartTag.Length).Trim());
                }

                if (line.IndexOf(DeviceCpuArchitectureTag) >= 0)
                {
                    cpuArch = line.Substring(DeviceCpuArchitectureTag.Length).Trim();
                }


                // For example, the line SupportedDeviceFamilies[2] gives a count of 2. The next
                // two lines each lose their first three characters and are parsed by enum name.
                // Only one digit is read, so at most 9 families are taken, and an unknown name
                // makes Enum.Parse throw.
                if (line.IndexOf(DeviceFamiliesTag) >= 0 && 
                    int.TryParse(line.Substring(DeviceFamiliesTag.Length, 1), out int count))
                {
                    for (int i = 1; i < count + 1; i++)
                    {
                        UiDeviceFamily udf = (UiDeviceFamily)Enum.Parse(typeof(UiDeviceFamily), lines[lineNumber + i].Substring(3).Trim());
                        uiDeviceFamilies.Add(udf);
                    }
                }

                lineNumber++;
            }
            return new EnumerateDeviceInfo(deviceName, udId, cpuArch, iosVersion, uiDeviceFamilies);
        }

        /// <summary>
        /// Lines containing "Total: " are skipped. Lines that don't split into exactly two parts
        /// are logged and skipped. For example, "com.example.app&lt;|||&gt; My App " yields
        /// PlatformName com.example.app and DisplayName My App.
        /// </summary>
        private static List<EnumerateAppInfo> ParseEnumerateAppsConsoleOutput(string output)
        {
            var retval = new List<EnumerateAppInfo>();
            var appInfos = output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var appInfo in appInfos)
            {
                var trimmed = appInfo;
                if (trimmed.IndexOf("Total: ") >= 0)
                    continue;

                var vals = trimmed.Split(new[] { AppInfoSplitTag }, StringSplitOptions.None);
                if (vals.Length != 2)
                {
                    logger.Warn("ParseEnumerateAppsConsoleOutput: skipping unparsable line '{0}'.", appInfo);
                    continue;
                }

                var eai = new EnumerateAppInfo(vals[0].Trim(), vals[1].Trim());
                retval.Add(eai);
            }

            return retval;
        }

        private static string ParseLaunchPathForApp(string output, string appPlatformName)
        {
            // XmlResolver is null, so no external resources such as a DTD are resolved while the
            // document loads.
            using var sr = new StringReader(output);
            var xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.Load(sr);
            // Navigates by fixed position: the third top-level node, then its first child, then
            // that child's child nodes, each cast to an element and treated as one app entry.
            foreach (XmlElement element in
                xml.FirstChild.NextSibling.NextSibling.FirstChild.ChildNodes)
            {
                string ddPath = null;
                string ddBundleId = null;

                // GetElementsByTagName searches every descendant. Each key element reading Path or
                // CFBundleIdentifier takes its following sibling's text as the value.
                foreach (XmlElement xmlElement in element.GetElementsByTagName("key"))
                {
                    if (xmlElement.InnerText == "Path")
                    {
                        ddPath = xmlElement.NextSibling.InnerText;
                    }
                    else if (xmlElement.InnerText == "CFBundleIdentifier")
                    {
                        ddBundleId = xmlElement.NextSibling.InnerText;
                    }
                }

                // The bundle id is compared case-insensitively and the first complete match wins.
                // Entries missing either key are ignored, and no match returns null.
                if (ddPath != null && ddBundleId != null &&
                    appPlatformName.Equals(ddBundleId, StringComparison.InvariantCultureIgnoreCase))
                    return ddPath;
            }

            return null;
        }

        /// <summary>
        /// Any non-empty AppId counts, including the "[auto]" marker that Uninstall resolves from
        /// the instrumentation result.
        /// </summary>
        private static bool NeedUninstall(IIosOptions options)
        {
            return !string.IsNullOrEmpty(options.AppId);
        }

        private static bool NeedDeploy(IIosOptions options)
        {
            return !options.SkipDeployment && !string.IsNullOrEmpty(options.InputPath);
        }

        /// <summary>
        /// A UDID takes precedence over a device name when both are set. If neither is set,
        /// InvalidOperationException is thrown.
        /// </summary>
        private EnumerateDeviceInfo GetDeviceInfo(IIosOptions options, IEnumerable<EnumerateDeviceInfo> deviceInfos)
        {
            if (options is null)
                throw new ArgumentNullException(nameof(options));

            if (!string.IsNullOrEmpty(options.Udid))
                return GetDeviceByUdid(deviceInfos, options.Udid);

            if (!string.IsNullOrEmpty(options.DeviceName))
                return GetDeviceInfoByName(deviceInfos, options.DeviceName);

            throw new InvalidOperationException("You need to specify 'devicename' or 'udid'.");
        }

        /// <summary>
        /// True when at least one of the six device steps is enabled. InstrumentInternal enumerates
        /// devices only in that case.
        /// </summary>
        private bool NeedToPerformDeviceOperation(IIosOptions io)
        {
            return NeedUninstall(io) || NeedDeploy(io) ||
                   io.UninstallBrowser || io.DeployBrowser ||
                   io.UninstallService || io.DeployService;
        }

        /// <summary>
        /// Instrumentation runs only when it isn't skipped and an input path exists, and it then
        /// requires both signing files. Otherwise this returns null and leaves the output path
        /// equal to the input path.
        /// </summary>
        private IosAppInfo Instrument(IIosOptions options, Action<int, string> progressCallback,
            out string instrumentedIpaPath)
        {
            instrumentedIpaPath = options.InputPath;
            if (!options.SkipInstrumentation && !string.IsNullOrEmpty(options.InputPath))
            {
                if (string.IsNullOrEmpty(options.P12Path))
                    throw new ArgumentException("Need P12 key file for instrumentation.");

                if (string.IsNullOrEmpty(options.ProvisionPath))
                    throw new ArgumentException("Need mobile provision file for instrumentation.");

                // TempFolder empties and recreates the working folder on entry and again on
                // disposal, so each run starts with a clean folder.
                using (new TempFolder(pathService.GetSpecialPath(RemotePlatform.Ios, @"iOS\temp\instrumentation")))
                {
                    // CalculateProgress fills stepSize so IosInstrumentation can report
                    // sub-progress within the slice allotted to this phase.
                    int stepSize = 0;
                    var progress =
                        CalculateProgress(options, InstrumenationPhase.Instrument, ref stepSize);
                    progressCallback.Invoke(progress,
                        MobileResources.IosToolRunnerInstrumentingIPAText + $" '{Path.GetFileName(instrumentedIpaPath)}'");

                    // we do not want to change the source file, so make a copy of first to a temp folder
                    var target = CreateTargetIpaFile(options, pathService, options.InputPath, "instrument");

                    // now instrument the copied ipa file
                    var instrumentation = new IosInstrumentation(
                        target,
                        pathService,
                        progressCallback,
                        progress,
                        stepSize,
                        options.InstrumentationOptions);
                    // InstrumentedIpaFileName is read only after StartInstrumentation has
                    // returned, and it replaces the working copy's path.
                    instrumentation.StartInstrumentation();
                    target = instrumentation.InstrumentedIpaFileName;

                    // copy the instrumented file to store according server options
                    instrumentedIpaPath = CreateTargetIpaFile(options, pathService, target, "copyinstrumentedtostore");

                    // Returned from inside the using block, so the temp folder is reset after the
                    // instrumented file has already been copied out of it.
                    return instrumentation.AppInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Any failure, including a missing device, becomes a warning message. The exception is
        /// rethrown only when FailUninstall is set, so by default a missing app doesn't stop
        /// deployment.
        /// </summary>
        private void Uninstall(IIosOptions options, IosAppInfo appInfo, IEnumerable<EnumerateDeviceInfo> deviceInfos,
            Action<int, string> progressCallback, Action<Core.Messaging.Message> msgCallback)
        {
            if (NeedUninstall(options))
            {
                try
                {
                    progressCallback.Invoke(
                        CalculateProgress(options, InstrumenationPhase.Uninstall),
                        MobileResources.IosToolRunnerUninstallingExistingAppText);

                    var deviceInfo = GetDeviceInfo(options, deviceInfos);
                    // "[auto]" resolves to the bundle id read during instrumentation. Without an
                    // instrumentation result it throws, and that exception is then handled by the
                    // catch below.
                    if (options.AppId == "[auto]")
                    {
                        if (appInfo is null)
                            throw new InvalidOperationException("Cannot resolve bundle identifier because there is no application info from instrumentation.");
                        UninstallApp(deviceInfo.Udid, appInfo.BundleId);
                    }
                    else
                    {
                        UninstallApp(deviceInfo.Udid, options.AppId);
                    }
                }
                catch (Exception ex)
                {
                    msgCallback.Invoke(new Core.Messaging.Message(Core.Messaging.MessageTypes.Warning,
                        $"Failed to uninstall application '{ex.Message}': "));
                    if (options.FailUninstall)
                        throw;
                }
            }
        }

        /// <summary>
        /// Runs four soft checks that only add warnings (profile differences, UDID not in the
        /// profile, device family, 64-bit support), then two hard checks that throw (minimum OS
        /// version, CPU type), then installs.
        /// </summary>
        private void Deploy(IIosOptions options, string targetIpaPath, IosAppInfo appInfo,
            IEnumerable<EnumerateDeviceInfo> deviceInfos, Action<int, string> progressCallback)
        {
            if (NeedDeploy(options))
            {
                progressCallback.Invoke(
                    CalculateProgress(options, InstrumenationPhase.Deploy),
                    MobileResources.IosToolRunnerDeployingAppText);

                if (appInfo != null)
                {
                    var mprofDifferences = appInfo.GetDifferenceWarnings();
                    if (mprofDifferences != null && mprofDifferences.Count > 0)
                    {
                        AddWarningText(options, "Warning: provisioning profile difference noted:");

                        foreach (var mpTxt in mprofDifferences)
                        {
                            AddWarningText(options, mpTxt);
                        }
                    }
                }

                var deviceInfo = GetDeviceInfo(options, deviceInfos);

                // When appInfo is null, both comparisons are null rather than false, so this
                // warning is skipped.
                if (appInfo?.AllDeviceIdsAllowed == false &&
                    appInfo?.SupportedDeviceUdids.Contains(deviceInfo.Udid) == false)
                {
                    string error = $"Device id '{deviceInfo.Udid}' not found in 'embedded.mobileprovision'. Use a valid mobileprovision file.";
                    AddWarningText(options, error);
                }

                // If the app lists two families and the device reports one of them, the count is 1
                // and no warning is added. With no overlap the count is 0 and the warning lists
                // both sides.
                int isDeviceFamilySupported = appInfo != null && appInfo.SupportedDeviceFamilies.Count > 0 ? 
                    appInfo.SupportedDeviceFamilies.Intersect(deviceInfo.UiDeviceFamilies).Count() : AssumeIsCompatible;
                if (isDeviceFamilySupported <= 0)
                {
                    string error = $" No compatible device family found in 'Info.plist' file.{Environment.NewLine}" +
                                   $" - App supports: {appInfo.SupportedDeviceFamilies.Select(d => d.ToString()).Aggregate((a, b) => a + ", " + b)}{Environment.NewLine}" +
                                   $" - Device supports: {deviceInfo.UiDeviceFamilies.Select(d => d.ToString()).Aggregate((a, b) => a + ", " + b)}{Environment.NewLine}";

                    AddWarningText(options, error);
                }

                var cpuType = IosUtil.GetIosCpuTypeFromDevice(deviceInfo.CpuArchitecture);
                // Warns only when the device runs 9.0 or later, reports Arm64, and known app info
                // lacks Arm64. Unknown app info skips the warning.
                if (deviceInfo.OsVersion >= new Version(9, 0) && cpuType == IosCpuType.Arm64 && 
                    appInfo?.SupportedCpuTypes.Contains(cpuType) == false)
                {
                    AddWarningText(options, "Apps for iOS equal or greater than 9 need to have 64-bit architecture support.");
                }

                // Without app info the minimum is 0.0, so this never throws. A device on 8.4 with
                // an app minimum of 9.0 throws PlatformNotSupportedException.
                Version minVersion = appInfo != null ? appInfo.MinimumOsVersion : new Version(0, 0);
                if (deviceInfo.OsVersion < minVersion)
                {
                    throw new PlatformNotSupportedException("Application cannot be deployed to device with UDID'" + deviceInfo.Udid +
                        "'.\n\nDevice OS version '" + deviceInfo.OsVersion + "' is lower than application minimum OS version '" + minVersion + "'.");
                }

                // Passes when the list is empty or any app CPU type is ordered at or below the
                // device's type in the IosCpuType enum. Otherwise it throws and lists the app's
                // types.
                var deviceCpuSupports = appInfo != null ? appInfo.SupportedCpuTypes : IosAppInfo.NoSupportedCpus;
                if (deviceCpuSupports.Count > 0 && !deviceCpuSupports.Any(appCpuSupport => appCpuSupport <= cpuType))
                {
                    throw new PlatformNotSupportedException("Application cannot be deployed to device with UDID'" + deviceInfo.Udid +
                        "'.\n\nDevice cpu architecture '" + cpuType.ToString() + "' not supported by instrumented app. Instrumented app supports following architecture(s): " + GetSupportedDevicesText(deviceCpuSupports));
                }

                // Installs either the instrumented copy or, when instrumentation didn't run, the
                // original input path.
                InstallApp(deviceInfo.Udid, targetIpaPath);
            }
        }

        /// <summary>
        /// Same warning-and-FailUninstall handling as Uninstall, applied to the fixed service
        /// bundle name.
        /// </summary>
        private void UninstallService(IIosOptions options, IEnumerable<EnumerateDeviceInfo> devices,
            Action<int, string> progressCallback, Action<Core.Messaging.Message> msgCallback)
        {
            if (options.UninstallService)
            {
                try
                {
                    progressCallback.Invoke(
                        CalculateProgress(options, InstrumenationPhase.UninstallService),
                        MobileResources.IosToolRunnerUninstallRanorexServiceAppText);
                    var deviceInfo = GetDeviceInfo(options, devices);
                    UninstallApp(deviceInfo.Udid, AppNames.IosService);
                }
                catch (Exception ex)
                {
                    msgCallback.Invoke(new Core.Messaging.Message(Core.Messaging.MessageTypes.Warning,
                        "Failed to uninstall Ranorex service app: " + ex.Message));
                    if (options.FailUninstall)
                        throw;
                }
            }
        }

        /// <summary>
        /// Same handling as UninstallService, applied to the fixed browser bundle name.
        /// </summary>
        private void UninstallBrowser(IIosOptions options, IEnumerable<EnumerateDeviceInfo> devices,
            Action<int, string> progressCallback, Action<Core.Messaging.Message> msgCallback)
        {
            if (options.UninstallBrowser)
            {
                try
                {
                    progressCallback.Invoke(
                        CalculateProgress(options, InstrumenationPhase.UninstallBrowser),
                        MobileResources.IosToolRunnerUninstallRanorexBrowserAppText);
                    var deviceInfo = GetDeviceInfo(options, devices);
                    UninstallApp(deviceInfo.Udid, AppNames.RxBrowser);
                }
                catch (Exception ex)
                {
                    msgCallback.Invoke(new Core.Messaging.Message(Core.Messaging.MessageTypes.Warning,
                        "Failed to uninstall Ranorex browser app: " + ex.Message));
                    if (options.FailUninstall)
                        throw;
                }
            }
        }

        /// <summary>
        /// Installs the service IPA that is resolved through the path service. Unlike the uninstall
        /// steps there is no catch, so a failure ends the workflow.
        /// </summary>
        private void DeployService(IIosOptions options, IEnumerable<EnumerateDeviceInfo> devices,
            Action<int, string> progressCallback)
        {
            if (options.DeployService)
            {
                progressCallback.Invoke(
                    CalculateProgress(options, InstrumenationPhase.DeployService),
                    MobileResources.IosToolRunnerDeployRanorexServiceAppText);
                var deviceInfo = GetDeviceInfo(options, devices);
                var file = pathService.GetSpecialPath(RemotePlatform.Ios, "RxService.ipa");
                InstallApp(deviceInfo.Udid, file);
            }
        }

        /// <summary>
        /// Same as DeployService, but with the browser IPA.
        /// </summary>
        private void DeployBrowser(IIosOptions options, IEnumerable<EnumerateDeviceInfo> devices,
            Action<int, string> progressCallback)
        {
            if (options.DeployBrowser)
            {
                progressCallback.Invoke(
                    CalculateProgress(options, InstrumenationPhase.DeployBrowser),
                    MobileResources.IosToolRunnerDeployRanorexBrowserAppText);
                var deviceInfo = GetDeviceInfo(options, devices);
                var file = pathService.GetSpecialPath(RemotePlatform.Ios, "RxBrowser.ipa");
                InstallApp(deviceInfo.Udid, file);
            }
        }

        /// <summary>
        /// Convenience overload for callers that don't need the step size.
        /// </summary>
        private int CalculateProgress(IIosOptions options, InstrumenationPhase phase)
        {
            int stepSize = 0;
            return CalculateProgress(options, phase, ref stepSize);
        }

        /// <summary>
        /// Calculate progress from GatherInfoEnd up to 100 depending on requested operations
        /// </summary>
        /// <returns></returns>
        private int CalculateProgress(IIosOptions options, InstrumenationPhase phase, ref int stepSize)
        {
            // The phase set differs from the Need* checks: Instrument and Deploy count whenever
            // they aren't skipped, even without an input path. Each shown caller runs only when
            // its own phase is in the set, so the set is never empty and the division below is
            // defined.
            var phases = new HashSet<InstrumenationPhase>();
            if (!options.SkipInstrumentation)
                phases.Add(InstrumenationPhase.Instrument);

            if (!string.IsNullOrEmpty(options.AppId))
                phases.Add(InstrumenationPhase.Uninstall);

            if (!options.SkipDeployment)
                phases.Add(InstrumenationPhase.Deploy);

            if (options.UninstallBrowser)
                phases.Add(InstrumenationPhase.UninstallBrowser);

            if (options.DeployBrowser)
                phases.Add(InstrumenationPhase.DeployBrowser);

            if (options.UninstallService)
                phases.Add(InstrumenationPhase.UninstallService);

            if (options.DeployService)
                phases.Add(InstrumenationPhase.DeployService);

            // Enum declaration order defines the progress sequence. The index counts the enabled
            // phases that come before the requested one.
            var phaseList = Enum.GetValues(typeof(InstrumenationPhase));
            int index = 0;
            foreach (InstrumenationPhase p in phaseList)
            {
                if (p == phase)
                    break;
                if (phases.Contains(p))
                    ++index;
            }

            // Integer division. With Instrument and Deploy enabled, the step is 35, so Instrument
            // reports 30 and Deploy 65. With three phases the step is 70/3 = 23, so the last phase
            // starts at 76.
            stepSize = (100 - GatherInfoEnd) / phases.Count;
            return GatherInfoEnd + stepSize * index;
        }

        /// <summary>
        /// The OutFile and custom-location rules apply only to "copyinstrumentedtostore". Any other
        /// operation gets a result path from the path service. A custom location is used only when
        /// OutFile is empty, and it keeps the computed file name.
        /// </summary>
        private string CreateTargetIpaFile(IIosOptions options, IPathService pathService, string sourceIpaPath,
            string operation)
        {
            string target = !string.IsNullOrEmpty(options.OutFile) && operation == "copyinstrumentedtostore" ?
                RxEnvironment.Paths.Common.CreateOutFile(pathService, sourceIpaPath, options.OutFile) :
                pathService.GetOperationResultPath(RemotePlatform.Ios, sourceIpaPath, operation);
            if (!string.IsNullOrWhiteSpace(options.CustomInstrumentedIpaFileLocation) && 
                string.IsNullOrEmpty(options.OutFile) && operation == "copyinstrumentedtostore")
            {
                target = System.IO.Path.Combine(options.CustomInstrumentedIpaFileLocation, System.IO.Path.GetFileName(target));
            }

            // Creates the target folder if needed, so File.Copy never fails on a missing
            // directory.
            var targetFolder = System.IO.Path.GetDirectoryName(target);
            if (!Directory.Exists(targetFolder))
                Directory.CreateDirectory(targetFolder);

            // Skips the copy when source and target strings are equal. Otherwise it overwrites any
            // existing file and clears the read-only attribute.
            if (!Equals(sourceIpaPath, target))
            {
                File.Copy(sourceIpaPath, target, true);
                FileSystem.TryRemoveReadOnlyAttribute(target);
            }
            return target;
        }

        /// <summary>
        /// Each type is quoted and followed by a space. For example, a list holding only Arm64
        /// gives "'Arm64' ", and an empty list gives an empty string.
        /// </summary>
        private string GetSupportedDevicesText(IList<IosCpuType> cpuTypes)
        {
            string retval = string.Empty;
            foreach (var cpuType in cpuTypes)
            {
                retval += "'" + cpuType.ToString() + "' ";
            }

            return retval;
        }

        /// <summary>
        /// Snapshot of one device as parsed from deviceinfo. The families are exposed through a
        /// ReadOnlyCollection, which wraps the passed list rather than copying it.
        /// </summary>
        internal class EnumerateDeviceInfo
        {
            public EnumerateDeviceInfo(string name, string udid, string cpuArchitecture, Version osVersion, IList<UiDeviceFamily> uiDeviceFamilies)
            {
                Udid = udid;
                Name = name;
                CpuArchitecture = cpuArchitecture;
                OsVersion = osVersion;
                UiDeviceFamilies = new System.Collections.ObjectModel.ReadOnlyCollection<UiDeviceFamily>(uiDeviceFamilies);
            }

            public string Udid { get; private set; }
            public string Name { get; private set; }
            public string CpuArchitecture { get; private set; }
            public Version OsVersion { get; private set; }
            public System.Collections.ObjectModel.ReadOnlyCollection<UiDeviceFamily> UiDeviceFamilies { get; private set; }
        }

        /// <summary>
        /// ResetFolder runs in both the constructor and Dispose. The folder therefore exists and is
        /// emptied at both ends rather than being removed.
        /// </summary>
        internal class TempFolder : IDisposable
        {
            private readonly string path;

            public TempFolder(string path)
            {
                this.path = path;
                ResetFolder();
            }
            public void Dispose()
            {
                ResetFolder();
            }

            private void ResetFolder()
            {
                if (Directory.Exists(path))
                {
                    FileSystem.TryDeleteDirectory(path);
                }
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// One parsed line of the app list: the platform name and the display name, both trimmed by
        /// the parser.
        /// </summary>
        private class EnumerateAppInfo
        {
            public EnumerateAppInfo(string platformName, string displayName)
            {
                PlatformName = platformName;
                DisplayName = displayName;
            }

            public string PlatformName { get; private set; }
            public string DisplayName { get; private set; }
        }

        /// <summary>
        /// CalculateProgress uses this declaration order as the progress sequence, so reordering
        /// members changes the reported percentages.
        /// </summary>
        private enum InstrumenationPhase
        {
            Instrument,
            Uninstall,
            Deploy,
            UninstallBrowser,
            DeployBrowser,
            UninstallService,
            DeployService
        }

        /// <summary>
        /// Creates the entry as an empty string on first use, then appends each text followed by
        /// two line breaks, so consecutive warnings are separated by a blank line.
        /// </summary>
        private void AddWarningText(IIosOptions options, string text)
        {
            if (!options.AdditionalOptions.ContainsKey(WarningsKey))
                options.AdditionalOptions[WarningsKey] = string.Empty;
            options.AdditionalOptions[WarningsKey] += text + Environment.NewLine + Environment.NewLine;
        }

        /// <summary>
        /// Used by the app-list parser to log each line it skips.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    }
}
