/*
 * Starts a browser for the "open browser" actions and prepares it by ending running instances and
 * deleting its cache or cookies. Create maps a name or a path to a Kind and an executable; install
 * paths come from lazily evaluated registry or file lookups that each run at most once per
 * process. Callers set the option properties, and Start first runs Prepare (end processes, clear
 * cache, clear cookies, in that order), then builds a command line for the Kind and launches it
 * through the shell. Options a Kind cannot honour are reported through OnOperationNotSupported
 * rather than thrown, and file or process errors are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using NLog;

namespace Ranorex.Core.Utils.Domain
{
    using Path = System.IO.Path;

    /// <summary>
    /// Starts a web browser (Internet Explorer, Firefox, Chrome, Chromium, Edge) with the options of
    /// the "open browser" actions, and clears its cache or cookies.
    /// </summary>
    internal sealed class Browser
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The executable's name is appended; the key's default value holds its full path.
        /// </summary>
        private const string AppPathsKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";

        /// <summary>Path of the Chromium based Edge, or <c>null</c> if it is not installed.</summary>
        public static readonly Lazy<string> EdgeChromiumInstallPath = new Lazy<string>(() => FindAppPath("msedge.exe"));

        /// <summary>
        /// Each lookup is null when nothing usable is registered, and Create then falls back to the
        /// bare file name.
        /// </summary>
        private static readonly Lazy<string> ChromeInstallPath = new Lazy<string>(() => FindAppPath("chrome.exe"));
        private static readonly Lazy<string> FirefoxInstallPath = new Lazy<string>(() => FindAppPath("firefox.exe"));
        private static readonly Lazy<string> IeInstallPath = new Lazy<string>(() => FindAppPath("iexplore.exe"));
        /// <summary>
        /// Chromium is looked up at a fixed per-user location instead of in the registry.
        /// </summary>
        private static readonly Lazy<string> ChromiumInstallPath = new Lazy<string>(FindChromium);

        /// <summary>
        /// Selects the command-line flags, the process name to end and the way cache and cookies
        /// are cleared.
        /// </summary>
        private enum Kind
        {
            InternetExplorer,
            Firefox,
            Chrome,
            Chromium,
            EdgeLegacy,
            EdgeChromium,
            Other
        }

        private readonly Kind kind;
        private readonly string executable;

        private Browser(Kind kind, string executable, string name)
        {
            this.kind = kind;
            this.executable = executable;
            Name = name;
        }

        /// <summary>Gets the browser name (e.g. "Chrome").</summary>
        public string Name { get; }

        /// <summary>
        /// These options are read only by Prepare and Start.
        /// </summary>
        public bool KillExistingBrowser { get; set; }
        public bool RunMaximized { get; set; }
        public bool ClearCache { get; set; }
        public bool ClearCodeCache { get; set; }
        public bool ClearServiceWorker { get; set; }
        public bool IncognitoMode { get; set; }
        public bool ClearCookies { get; set; }
        /// <summary>
        /// Only adds a Debug log line in Start when false.
        /// </summary>
        public bool InstrumentBrowser { get; set; } = true;

        /// <summary>Gets or sets the user profile (folder name) used by <see cref="ClearCache"/>/<see cref="ClearCookies"/>; <c>null</c> for the default one.</summary>
        public string UserProfile { get; set; }

        /// <summary>Called with a message when a chosen option is not supported by the browser.</summary>
        public Action<string> OnOperationNotSupported { get; set; } = _ => { };

        /// <summary>Gets whether the browser can open a private window.</summary>
        public bool SupportsIncognitoMode
        {
            // True for every Kind except Other, EdgeLegacy included.
            get { return kind != Kind.Other; }
        }

        /// <summary>Creates a browser by name ("IE", "Firefox", "Chrome", "Chromium", "Edge", "EdgeChromium") or executable path.</summary>
        public static Browser Create(string browserName)
        {
            // Null, empty and whitespace-only names are rejected.
            if (string.IsNullOrWhiteSpace(browserName))
                throw new ArgumentException("A browser name is required.", "browserName");

            var name = browserName.Trim();
            // Names are matched after trimming and ignoring case, so " Chrome " gives Chrome.
            switch (name.ToLowerInvariant())
            {
                case "ie":
                case "iexplore":
                case "internetexplorer":
                case "internet explorer":
                    return new Browser(Kind.InternetExplorer, IeInstallPath.Value ?? "iexplore.exe", "IE");
                case "firefox":
                    return new Browser(Kind.Firefox, FirefoxInstallPath.Value ?? "firefox.exe", "Firefox");
                case "chrome":
                    return new Browser(Kind.Chrome, ChromeInstallPath.Value ?? "chrome.exe", "Chrome");
                case "chromium":
                    // Without a Chromium install, the executable is the same file name Chrome
                    // uses.
                    return new Browser(Kind.Chromium, ChromiumInstallPath.Value ?? "chrome.exe", "Chromium");
                case "edge":
                case "microsoftedge":
                    // "edge" gives the legacy Edge when its system app folder and executable
                    // exist, and the Chromium based Edge otherwise.
                    return IsEdgeInstalled()
                        ? new Browser(Kind.EdgeLegacy, "microsoft-edge:", "Edge")
                        : new Browser(Kind.EdgeChromium, EdgeChromiumInstallPath.Value ?? "msedge.exe", "EdgeChromium");
                case "edgechromium":
                case "msedge":
                    return new Browser(Kind.EdgeChromium, EdgeChromiumInstallPath.Value ?? "msedge.exe", "EdgeChromium");
            }

            // Any other input is treated as a path; for example, "C:\Tools\Chromium\chrome.exe"
            // gives Chromium, and "C:\x\opera.exe" gives Other named "opera".
            var browserKind = GetKindFromPath(name);
            return new Browser(browserKind, name, GetBrowserName(name));
        }

        /// <summary>Whether the legacy (UWP) Microsoft Edge is installed.</summary>
        public static bool IsEdgeInstalled()
        {
            var windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            // Both the folder and the executable inside it must exist.
            return Directory.Exists(Path.Combine(windows, @"SystemApps\Microsoft.MicrosoftEdge_8wekyb3d8bbwe"))
                && File.Exists(Path.Combine(windows, @"SystemApps\Microsoft.MicrosoftEdge_8wekyb3d8bbwe\MicrosoftEdge.exe"));
        }

        /// <summary>The browser name for an executable path ("Chrome", "EdgeChromium", "Chromium", "Firefox", "IE", or the file name).</summary>
        public static string GetBrowserName(string browserPath)
        {
            // Null is treated as empty, so an unknown or null path gives an empty name.
            switch (GetKindFromPath(browserPath ?? string.Empty))
            {
                case Kind.Chrome: return "Chrome";
                case Kind.Chromium: return "Chromium";
                case Kind.EdgeChromium: return "EdgeChromium";
                case Kind.Firefox: return "Firefox";
                case Kind.InternetExplorer: return "IE";
                default: return Path.GetFileNameWithoutExtension(browserPath ?? string.Empty);
            }
        }

        /// <summary>
        /// The user data folder of a Chromium based browser relative to the local application data folder,
        /// with "{0}" for the profile name.
        /// </summary>
        public static string GetUserDataRelativePath(string browserName)
        {
            // Unknown names, null and "chrome" all fall back to Chrome's folder; for example
            // "Edge" gives "Microsoft\Edge\User Data\{0}".
            switch ((browserName ?? string.Empty).ToLowerInvariant())
            {
                case "edgechromium":
                case "edge":
                case "msedge":
                    return @"Microsoft\Edge\User Data\{0}";
                case "chromium":
                    return @"Chromium\User Data\{0}";
                default:
                    return @"Google\Chrome\User Data\{0}";
            }
        }

        /// <summary>Clears cache and/or cookies as chosen, without starting the browser.</summary>
        public void Prepare()
        {
            // Ending the browser comes first, so its files are not held by a running instance
            // while they are deleted.
            if (KillExistingBrowser)
                KillRunningInstances();
            // Any of the three cache options leads into DoClearCache, which checks each one again.
            if (ClearCache || ClearCodeCache || ClearServiceWorker)
                DoClearCache();
            if (ClearCookies)
                DoClearCookies();
        }

        /// <summary>Prepares the browser and opens <paramref name="url"/>; returns the process id (0 if unknown).</summary>
        public int Start(string url, string browserArgs)
        {
            // Start always prepares, so calling Prepare before Start deletes the data twice.
            Prepare();

            var arguments = new List<string>();
            // For Chromium based kinds, Edge takes "--inprivate" and the others take
            // "--incognito", and the profile name is quoted.
            switch (kind)
            {
                case Kind.Chrome:
                case Kind.Chromium:
                case Kind.EdgeChromium:
                    if (RunMaximized) arguments.Add("--start-maximized");
                    if (IncognitoMode) arguments.Add(kind == Kind.EdgeChromium ? "--inprivate" : "--incognito");
                    if (UserProfile != null) arguments.Add("--profile-directory=\"" + UserProfile + "\"");
                    break;
                case Kind.Firefox:
                    if (IncognitoMode) arguments.Add("-private-window");
                    // The window style below still asks for a maximized window.
                    if (RunMaximized) OnOperationNotSupported("Firefox cannot be started maximized from the command line.");
                    break;
                case Kind.InternetExplorer:
                    if (IncognitoMode) arguments.Add("-private");
                    break;
                case Kind.EdgeLegacy:
                    if (IncognitoMode) OnOperationNotSupported("Edge (legacy) cannot be started in private mode from the command line.");
                    break;
                default:
                    if (IncognitoMode) OnOperationNotSupported("Private mode is not supported for '" + Name + "'.");
                    break;
            }
            // Extra arguments are passed verbatim after the generated flags and before the URL.
            if (!string.IsNullOrWhiteSpace(browserArgs))
                arguments.Add(browserArgs);
            if (!string.IsNullOrEmpty(url))
                arguments.Add(kind == Kind.EdgeLegacy ? url : Quote(url));

            if (!InstrumentBrowser)
                logger.Debug(() => "Starting " + Name + " without checking its instrumentation.");

            ProcessStartInfo startInfo;
            // The legacy Edge is opened through its "microsoft-edge:" protocol, so the collected
            // arguments are not used for it.
            if (kind == Kind.EdgeLegacy)
                startInfo = new ProcessStartInfo("microsoft-edge:" + url) { UseShellExecute = true };
            else
                startInfo = new ProcessStartInfo(executable, string.Join(" ", arguments)) { UseShellExecute = true };
            if (RunMaximized)
                startInfo.WindowStyle = ProcessWindowStyle.Maximized;

            // Start can return null when shell execution starts no new process, and Id can throw
            // InvalidOperationException; both yield 0. The handle is disposed, while the browser
            // keeps running.
            using (var process = Process.Start(startInfo))
            {
                try
                {
                    return process?.Id ?? 0;
                }
                catch (InvalidOperationException)
                {
                    return 0;
                }
            }
        }

        private void KillRunningInstances()
        {
            var processName = GetProcessName();
            if (processName == null)
                return;
            // Every process with that name ends, including ones not started here; each gets up to
            // 5 s to exit, a failure is logged and the loop goes on.
            foreach (var process in Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch (Exception ex)
                {
                    logger.Debug(ex, "Could not end " + processName + " (" + process.Id + ").");
                }
                finally
                {
                    process.Dispose();
                }
            }
            // The short pause follows even when no process was found.
            Thread.Sleep(200);
        }

        private string GetProcessName()
        {
            switch (kind)
            {
                case Kind.InternetExplorer: return "iexplore";
                case Kind.Firefox: return "firefox";
                case Kind.Chrome:
                // Chrome and Chromium share the process name, so ending either ends both.
                case Kind.Chromium: return "chrome";
                case Kind.EdgeChromium: return "msedge";
                case Kind.EdgeLegacy: return "MicrosoftEdge";
                // Other uses the executable's file name, e.g. "opera".
                default: return Path.GetFileNameWithoutExtension(executable);
            }
        }

        private void DoClearCache()
        {
            switch (kind)
            {
                case Kind.Chrome:
                case Kind.Chromium:
                case Kind.EdgeChromium:
                    // Both "Cache" deletions resolve to the same profile directory.
                    var profile = GetChromiumProfileDir();
                    if (ClearCache)
                    {
                        DeleteDirectory(Path.Combine(profile, "Cache"));
                        DeleteDirectory(Path.Combine(GetChromiumLocalCacheRoot(), "Cache"));
                    }
                    if (ClearCodeCache)
                        DeleteDirectory(Path.Combine(profile, "Code Cache"));
                    if (ClearServiceWorker)
                        DeleteDirectory(Path.Combine(profile, "Service Worker"));
                    break;
                case Kind.Firefox:
                    // Cache folders are deleted in every Firefox profile under local application
                    // data; UserProfile is not used.
                    var localProfiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Mozilla\Firefox\Profiles");
                    if (Directory.Exists(localProfiles))
                        foreach (var dir in Directory.GetDirectories(localProfiles))
                            DeleteDirectory(Path.Combine(dir, "cache2"));
                    break;
                case Kind.InternetExplorer:
                    // IE data is cleared by RunDll32 with the value chosen for the cache.
                    RunInetCpl(8);
                    break;
                default:
                    OnOperationNotSupported("Clearing the cache is not supported for '" + Name + "'.");
                    break;
            }
        }

        private void DoClearCookies()
        {
            switch (kind)
            {
                case Kind.Chrome:
                case Kind.Chromium:
                case Kind.EdgeChromium:
                    var profile = GetChromiumProfileDir();
                    // Cookies are looked for both in the profile folder and in its "Network"
                    // subfolder; a file that is missing is skipped.
                    DeleteFile(Path.Combine(profile, "Cookies"));
                    DeleteFile(Path.Combine(Path.Combine(profile, "Network"), "Cookies"));
                    break;
                case Kind.Firefox:
                    // Firefox keeps cookies under roaming application data; the file is deleted in
                    // every profile.
                    var profiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Mozilla\Firefox\Profiles");
                    if (Directory.Exists(profiles))
                        foreach (var dir in Directory.GetDirectories(profiles))
                            DeleteFile(Path.Combine(dir, "cookies.sqlite"));
                    break;
                case Kind.InternetExplorer:
                    RunInetCpl(2);
                    break;
                default:
                    OnOperationNotSupported("Clearing the cookies is not supported for '" + Name + "'.");
                    break;
            }
        }

        private string GetChromiumLocalCacheRoot()
        {
            return GetChromiumProfileDir();
        }

        private string GetChromiumProfileDir()
        {
            // For example, Chrome without a UserProfile gives "%LOCALAPPDATA%\Google\Chrome\User
            // Data\Default".
            var relative = string.Format(GetUserDataRelativePath(GetBrowserName(executable)), UserProfile ?? "Default");
            // Chromium's executable may be the fallback "chrome.exe", which maps to Chrome's
            // folder, so the Kind chooses the folder here.
            if (kind == Kind.Chromium)
                relative = string.Format(GetUserDataRelativePath("Chromium"), UserProfile ?? "Default");
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relative);
        }

        private static void RunInetCpl(int flags)
        {
            try
            {
                // No window is shown and the call waits at most 30 s; a timeout just continues,
                // and errors are logged as warnings.
                using (var p = Process.Start(new ProcessStartInfo("RunDll32.exe", "InetCpl.cpl,ClearMyTracksByProcess " + flags) { UseShellExecute = false, CreateNoWindow = true }))
                {
                    p?.WaitForExit(30000);
                }
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Clearing Internet Explorer data failed.");
            }
        }

        /// <summary>
        /// The directory is deleted recursively; a missing folder is skipped, and files in use only
        /// cause a Debug log entry.
        /// </summary>
        private static void DeleteDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "Could not delete '" + path + "'.");
            }
        }

        private static void DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "Could not delete '" + path + "'.");
            }
        }

        private static string Quote(string s)
        {
            return s.StartsWith("\"", StringComparison.Ordinal) ? s : "\"" + s + "\"";
        }

        private static Kind GetKindFromPath(string path)
        {
            // Only the file name decides the Kind, except for chrome, where the whole path is
            // searched for "chromium", ignoring case.
            var file = (Path.GetFileNameWithoutExtension(path) ?? string.Empty).ToLowerInvariant();
            switch (file)
            {
                case "iexplore": return Kind.InternetExplorer;
                case "firefox": return Kind.Firefox;
                case "msedge": return Kind.EdgeChromium;
                // GetBrowserName has no case for this Kind and returns the file name
                // "MicrosoftEdge".
                case "microsoftedge": return Kind.EdgeLegacy;
                case "chrome":
                    return path.IndexOf("chromium", StringComparison.OrdinalIgnoreCase) >= 0 ? Kind.Chromium : Kind.Chrome;
                default: return Kind.Other;
            }
        }

        private static string FindAppPath(string exeName)
        {
            // The current user is searched before the machine, and the 64-bit view before the
            // 32-bit one. The first path that exists after trimming quotes wins, and a failing key
            // is logged before the next one is tried.
            foreach (var hive in new[] { RegistryHive.CurrentUser, RegistryHive.LocalMachine })
            {
                foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    try
                    {
                        using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                        using (var key = baseKey.OpenSubKey(AppPathsKey + exeName))
                        {
                            var path = key?.GetValue(string.Empty) as string;
                            if (!string.IsNullOrEmpty(path))
                            {
                                path = path.Trim('"');
                                if (File.Exists(path))
                                    return path;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Debug(ex, "Reading the application path of " + exeName + " failed.");
                    }
                }
            }
            return null;
        }

        private static string FindChromium()
        {
            // Returns null unless chrome.exe exists in the per-user Chromium folder.
            var candidate = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Chromium\Application\chrome.exe");
            return File.Exists(candidate) ? candidate : null;
        }
    }
}
