/*
 * Decides whether a process is excluded by the Win32 plugin's configured whitelist or blacklist.
 * The process is given by id, or found from the window under a screen point. The same class lists
 * running processes as ProcessInfo values built from native-window Form elements under the local
 * host. List entries are matched against the process name from the injection environment's process
 * cache, either by exact name ignoring case or, with a "regex:" prefix, by a cached
 * case-insensitive regular expression. A non-empty whitelist takes precedence: the blacklist is
 * checked only when no whitelist is active, and whitelist checks are skipped while a
 * DisableWhitelistFilteringThreadContext is open on the current thread. ProcessConfigLogic reads
 * and saves the whitelist through delegates given to its constructor.
 */
using Ranorex.Common.Extensions;
namespace Ranorex.Core.ProcessHandling
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using NLog;
    using Ranorex.Common.Types;
    using Ranorex.Common.Validation;
    using global::Ranorex.Core.Injection;
    using global::Ranorex.Core.ProcessHandling.DataTransferObjects;
    using ProcessInfo = global::Ranorex.Core.ProcessHandling.DataTransferObjects.ProcessInfo;
    using global::Ranorex.Core.WinApi;
    using Ranorex.Core.Utils.Help;

    internal sealed class ProcessLogic : IProcessLogic
    {
        private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Yields null when the cache returns no entry for the id; every list check below treats a
        /// null name as matching neither list.
        /// </summary>
        public static string GetProcessName(int processId)
        {
            return InjectionEnv.Instance.ProcessCache.Get(processId)?.ProcessName;
        }

        /// <summary>
        /// Limitation identifiers and the technology name passed to TechnologyLimitation.Build when
        /// a screen point lands on a process that is not whitelisted or is blacklisted.
        /// </summary>
        internal const string ElementWhitelistLimitation = "NoElementFoundFromPointWhitelist";
        internal const string ElementBlackWhitelistLimitTechnology = "Win32";
        private const string ElementBlacklistLimitation = "NoElementFoundFromPointBlacklist";

        /// <summary>
        /// Attribute names read in CreateProcessInfoFromElement; the icon attribute may hold either
        /// an Icon or a file path string.
        /// </summary>
        public static readonly string InternalProcessFileNameAttributeName = "123__processfilename";
        public static readonly string InternalAppIconAttributeName = "123__processappicon";

        /// <summary>
        /// Entries starting with this prefix are regular expressions; e.g. "regex:^note" matches
        /// "Notepad" because matching ignores case.
        /// </summary>
        public static readonly string RegexPrefix = "regex:";

        /// <summary>
        /// Keyed by the pattern text after the prefix, so each distinct pattern is built and
        /// compiled once and then shared by all threads.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Regex> regExCache
            = new ConcurrentDictionary<string, Regex>();

        /// <summary>
        /// Returns true only when a whitelist is in force: filtering is enabled on this thread and
        /// the list is non-null and non-empty. Only then does isWhitelisted carry meaning. A
        /// process whose name is not cached counts as not whitelisted, so under an active whitelist
        /// it is treated as filtered.
        /// </summary>
        public static bool IsWhitelistActive(int id, out bool isWhitelisted)
        {
            if (DisableWhitelistFilteringThreadContext.FilteringEnabled)
            {
                var pluginConfiguration = Configuration.Current.Plugins.Win32;
                var whitelist = pluginConfiguration.WhitelistedProcesses;

                if (whitelist?.Any() == true)
                {
                    var procName = GetProcessName(id);

                    isWhitelisted = procName != null && whitelist.Any(a => IsProcNameMatch(a, procName));

                    return true;
                }
            }

            isWhitelisted = false;
            return false;
        }

        /// <summary>
        /// Unlike the whitelist check, this ignores DisableWhitelistFilteringThreadContext. A null
        /// or empty blacklist, or an uncached process name, gives false.
        /// </summary>
        public static bool IsBlacklistedProcess(int id)
        {
            var pluginConfiguration = Configuration.Current.Plugins.Win32;
            var blacklist = pluginConfiguration.BlacklistedProcesses;

            if (blacklist?.Any() == true)
            {
                var procName = GetProcessName(id);

                return procName != null && blacklist.Any(a => IsProcNameMatch(a, procName));
            }

            return false;
        }

        /// <summary>
        /// The recorder and tracker variants differ only in the message format strings used for the
        /// limitation.
        /// </summary>
        public static bool IsBlackOrWhitelistedRecordedProcessAt(Point screenLocation, out TechnologyLimitation techLimit)
        {
            return IsBlackOrWhitelistedProcessAt(screenLocation,
                CoreResourcesLimitationWarnings.RecorderNoElementFoundWhitelistTechLimitMessage,
                CoreResourcesLimitationWarnings.RecorderNoElementFoundBlacklistTechLimitMessage, out techLimit);
        }

        public static bool IsBlackOrWhitelistedTrackedProcessAt(Point screenLocation, out TechnologyLimitation techLimit)
        {
            return IsBlackOrWhitelistedProcessAt(screenLocation,
                CoreResourcesLimitationWarnings.TrackerNoElementFoundWhitelistTechLimitMessage,
                CoreResourcesLimitationWarnings.TrackerNoElementFoundBlacklistTechLimitMessage, out techLimit);
        }

        public IEnumerable<ProcessInfo> GetRunningProcessInfos()
        {
            // Desktop.FindChildren can trigger (incremental) resets (e.g. when performing locks)
            // which in turn could filter out certain processes. Since here, we want to provide
            // all running processes, we disable the whitelist filtering while retrieving the DOM.
            using (new DisableWhitelistFilteringThreadContext())
            {
                // Only elements with the nativewindow capability are mapped, and elements for
                // which CreateProcessInfoFromElement returns None are dropped.
                return from f in Host.Local.FindChildren<Form>()
                       .Where(f =>f.Element.HasCapability("nativewindow"))
                       .Select(w => w.Element)
                       select CreateProcessInfoFromElement(f) into p
                       where p.HasValue
                       select p.Value;

            }
        }

        public IEnumerable<ProcessInfo> GetPrefilteredRunningProcessInfos()
        {
            // Keeps one entry per Name and sorts by Name; ToList materialises the sequence before
            // it is returned.
            return GetRunningProcessInfos().DistinctBy(pi => pi.Name).OrderBy(pi => pi.Name).ToList();
        }

        /// <summary>
        /// Plain entries use ordinal case-insensitive equality on the whole name; e.g.
        /// "NOTEPAD.EXE" matches "notepad.exe", but "notepad" does not.
        /// </summary>
        private static bool IsProcNameMatch(string match, string procName)
        {
            if (!match.StartsWith(RegexPrefix))
            {
                return match.Equals(procName, StringComparison.OrdinalIgnoreCase);
            }

            try
            {
                // For "regex:calc.*" the text "calc.*" is the cache key and the pattern. IsMatch
                // searches anywhere in the name unless the pattern anchors itself.
                return regExCache
                    .GetOrAdd(match.Remove(0, RegexPrefix.Length),
                        r => new Regex(r, RegexOptions.IgnoreCase | RegexOptions.Compiled))
                    .IsMatch(procName);
            }
            catch (Exception ex)
            {
                // An invalid pattern makes the Regex constructor throw, and the entry then matches
                // nothing. Because GetOrAdd adds nothing when its factory throws, the pattern is
                // rebuilt and the error logged on each check.
                logger.Error(ex, $"Failed to compare with regex: [{nameof(match)} = {match}] - [{nameof(procName)} = {procName}].");
                return false;
            }
        }

        /// <summary>
        /// Returns None when the element has no non-blank process name; a null processid becomes 0.
        /// The icon is used directly when the attribute holds an Icon, loaded when it holds a
        /// non-empty path, and left null otherwise or when loading throws. An empty file name
        /// attribute falls back to the process's main module path.
        /// </summary>
        private static Opt<ProcessInfo> CreateProcessInfoFromElement(Element element)
        {
            var processId = (int)(element.GetAttributeValue("processid") ?? 0);

            var processName = (string)element.GetAttributeValue("processname");

            if (string.IsNullOrWhiteSpace(processName))
            {
                return Opt<ProcessInfo>.None;
            }

            Icon icon = null;
            var iconObj = element.GetAttributeValue(InternalAppIconAttributeName);
            if (iconObj is Icon icoIcon)
            {
                icon = icoIcon;
            }
            else if (iconObj is string iconPath && !string.IsNullOrEmpty(iconPath))
            {
                try
                {
                    icon = new Icon(iconPath);
                }
                catch (Exception ex)
                {
                    logger.Debug(() => $"Failed to load icon from path '{iconPath}': {ex.Message}");
                }
            }

            var processfileName = (string)element.GetAttributeValue(InternalProcessFileNameAttributeName);
            if (string.IsNullOrEmpty(processfileName))
            {
                // If the lookup throws, processfileName becomes the empty string and the
                // ProcessInfo is still created.
                TryGetProcessFilenameFromId(processId, out processfileName);
            }

            return Opt.From(new ProcessInfo(processId, new CIName(processName), Opt.From(icon), processfileName));
        }

        /// <summary>
        /// Any exception from finding the process or reading its main module is caught; the out
        /// value is then the empty string and the result is false.
        /// </summary>
        private static bool TryGetProcessFilenameFromId(int processId, out string processFileName)
        {
            try
            {
                var process = Process.GetProcessById(processId);

                processFileName = process.MainModule.FileName;
                return true;
            }
            catch (Exception)
            {
                processFileName = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Finds the window under the point, its owning process id and the cached name, then builds
        /// at most one TechnologyLimitation: a whitelist one when a whitelist is active and the
        /// process is not on it, otherwise a blacklist one when the process is blacklisted. Returns
        /// true exactly when a limitation was created.
        /// </summary>
        private static bool IsBlackOrWhitelistedProcessAt(
            Point screenLocation,
            string whitelistMessage, string blacklistMessage,
            out TechnologyLimitation techLimit)
        {
            techLimit = null;
            var hWnd = Win32.WindowFromPoint(screenLocation, false);

            if (hWnd == IntPtr.Zero)
            {
                return false;
            }

            Win32.GetWindowThreadProcessId(hWnd, out int processId);
            var procName = GetProcessName(processId);


            // Processes missing from the cache are never reported as limited, whatever the lists
            // contain.
            if (procName == null)
                return false;

            // While a whitelist is active, the blacklist is never consulted, even for a
            // whitelisted process.
            if (IsWhitelistActive(processId, out var isWhitelisted))
            {
                if (!isWhitelisted)
                {
                    // The message format receives the process name as its {0} argument.
                    techLimit = TechnologyLimitation
                        .Build(ElementWhitelistLimitation, ElementBlackWhitelistLimitTechnology,
                            string.Format(whitelistMessage, procName))
                        .ProcessInfo(procName, processId)
                        .Help(HelpKeywords.RanorexWhitelist)
                        .Create();
                }
            }
            else
            {
                if (IsBlacklistedProcess(processId))
                {
                    techLimit = TechnologyLimitation
                        .Build(ElementBlacklistLimitation, ElementBlackWhitelistLimitTechnology,
                            string.Format(blacklistMessage, procName))
                        .ProcessInfo(procName, processId)
                        .Help(HelpKeywords.RanorexPluginSettings)
                        .Create();
                }
            }

            return techLimit != null;
        }
    }

    /// <summary>
    /// Only getWhitelist is validated in the constructor; saveWhitelist is stored as given.
    /// </summary>
    internal sealed class ProcessConfigLogic: IProcessConfigLogic
    {
        public ProcessConfigLogic(
            Func<string[]> getWhitelist, 
            Action<string[]> saveWhitelist)
        {
            getWhitelist.CheckNotNull(nameof(getWhitelist));
            this.getWhitelist = getWhitelist;
            this.saveWhitelist = saveWhitelist;
        }

        private readonly Func<string[]> getWhitelist;

        Action<string[]> saveWhitelist { get; set; }

        public IEnumerable<string> GetWhitelistedProcessNames()
        {
            return getWhitelist();
        }

        public void SaveWhitelistedProcessesToConfig(IEnumerable<string> processNames)
        {
            // The names are copied to an array before being passed to the save delegate.
            saveWhitelist(processNames.ToArray());
        }
    }
}
