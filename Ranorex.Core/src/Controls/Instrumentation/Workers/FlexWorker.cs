/*
 * Prepares the Flash player for automation. It can download and install debug players, writes
 * mm.cfg so the player preloads the automation movie and switches trace output, and writes a trust
 * file naming the assembly folder. Run handles downloads first. StartPlayerDownload blocks on
 * downloadCompleted until DownloadFileCompleted has run the installer, retried through
 * RunErrorOccured, deleted the temp file and set the event. Download progress is copied into
 * Progress and forwarded through ProgressChanged, and every failure inside Run becomes a published
 * error message instead of an exception.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using NLog;

using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Message = Ranorex.Core.Messaging.Message;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.Threading;
using HostMachineInformation = Ranorex.Core.HostMachineInformation;

namespace Ranorex.Controls.Instrumentation.Workers
{
    using DateTime = System.DateTime;
    internal class FlexWorker : MessagePublisher, IWorker
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Called on install failures. Returning Retry reruns the installer; any other result ends
        /// the retry loop.
        /// </summary>
        public delegate DialogResult RunErrorOccuredHandler(string error, string caption, MessageBoxButtons choices, MessageBoxIcon icon);

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged = delegate
        {
        };

        /// <summary>
        /// Optional. When null, a non-zero exit code is accepted silently, and an exception ends
        /// the retry loop with Cancel.
        /// </summary>
        public RunErrorOccuredHandler RunErrorOccured;

        private readonly FlexOptions options;
        /// <summary>
        /// Recreated for each download and set by DownloadFileCompleted on every path, which
        /// releases the waiting StartPlayerDownload.
        /// </summary>
        private AutoResetEvent downloadCompleted;
        private bool downloadFlashIe;
        private bool downloadFlashFf;
        /// <summary>
        /// Path of the current download. Its extension, .exe or .msu, later decides how the
        /// installer is started.
        /// </summary>
        private string tempDownloadFile;

        public FlexWorker(FlexOptions options)
        {
            if (options == null) throw new ArgumentNullException("options");
            this.options = options;
        }

        #region IWorker Member

        /// <summary>
        /// Updated from download progress; after a download it keeps the last percentage it
        /// received.
        /// </summary>
        public int Progress { get; private set; }

        /// <summary>
        /// Returns null while the log file does not exist.
        /// </summary>
        public static string GetTraceFilePath()
        {
            var flashLogFilePath = GetFlashTraceFilePath();
            if (File.Exists(flashLogFilePath))
            {
                return flashLogFilePath;
            }
            return null;
        }

        public void Run()
        {
            try
            {
                var enableInstrumentation = options.EnableInstrumentation;
                var enableTracing = options.EnableFlashTraceLog;
                downloadFlashIe = options.InstallInternetExplorerDebugPlayer;
                downloadFlashFf = options.InstallFirefoxDebugPlayer;

                // Each download blocks until its install attempt finishes. The IE player is
                // therefore handled before the Firefox one, and both before mm.cfg is written.
                if (downloadFlashIe)
                {
                    StartIePlayerDownload();
                }
                if (downloadFlashFf)
                {
                    StartFfPlayerDownload();
                }

                var rxDir = RanorexEnvironment.GetRanorexAssemblyDir();
                var ranorexFlashReplayMovie = Path.GetFullPath(Path.Combine(rxDir, @"RanorexAutomation.swf"));
                // Checked before any config is written, so a missing movie leaves mm.cfg
                // untouched.
                if (!File.Exists(ranorexFlashReplayMovie))
                {
                    throw new RanorexException("The Ranorex Flash/Flex Preloader could not be found.");
                }

                var userprofile = Environment.GetEnvironmentVariable("USERPROFILE");
                var cfgFilePath = Path.GetFullPath(Path.Combine(userprofile, "mm.cfg"));
                var homedrive = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH");
                var cfgFilePathAlternative = Path.GetFullPath(Path.Combine(homedrive, "mm.cfg"));
                // For example, with instrumentation on and tracing off the text is
                // PreloadSwf=<movie path> followed by TraceOutputFileEnable=0, each line ending in
                // CRLF. With instrumentation off, only the trace line is written.
                var cfgContent = (enableInstrumentation ? "PreloadSwf=" + ranorexFlashReplayMovie + "\r\n" : "") + "TraceOutputFileEnable=" + (enableTracing ? "1" : "0") + "\r\n";
                File.WriteAllText(cfgFilePath, cfgContent);

                // The profile folder and HOMEDRIVE+HOMEPATH can differ, so the same content goes
                // to both. Only this second write may fail without aborting the run.
                if (cfgFilePath != cfgFilePathAlternative)
                {
                    try
                    {
                        File.WriteAllText(cfgFilePathAlternative, cfgContent);
                    }
                    catch (Exception e)
                    {
                        logger.Error(() => "Failed to write alternative mm.cfg to " + cfgFilePathAlternative + ". " + e?.ToString());
                    }
                }

                var trustFilePath = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Macromedia\Flash Player\#Security\FlashPlayerTrust\Ranorex.cfg"));
                var trustFileDir = Path.GetDirectoryName(trustFilePath);
                if (!Directory.Exists(trustFileDir))
                    Directory.CreateDirectory(trustFileDir);
                // The trust file lists the assembly directory and replaces any earlier content.
                File.WriteAllText(trustFilePath, rxDir + "\r\n");

                PublishMessage(new Message(
                                   MessageTypes.Success,
                                   string.Format(
                                       enableInstrumentation
                                           ? CoreResources.FlexPreloaderActivatedText
                                           : CoreResources.FlexPreloaderDectivatedText,
                                       ranorexFlashReplayMovie)
                                   + " "
                                   + (enableTracing
                                          ? CoreResources.FlexTracingEnabledText
                                          : CoreResources.FlexTracingDisabledText)));
            }
            catch (Exception ex)
            {
                // Catches every failure above, including the missing movie, and reports it as an
                // error message instead of throwing.
                PublishMessage(new Message(MessageTypes.Error, ex.Message + "\r\n\r\nPlease make sure that you installed Ranorex correctly and that you have write permission in the %APPDATA% folder."));
            }
        }

        #endregion IWorker Member

        /// <summary>
        /// Turns a known installer exit code into a suffix for the error text. For example, 1011
        /// becomes "1011 (Install already in progress)" once appended; unknown codes add nothing.
        /// </summary>
        private static string GetErrorCodeDescription(int errorCode)
        {
            switch (errorCode)
            {
                case 1003:
                    return " (Invalid arguments passed to installer)";

                case 1011:
                    return " (Install already in progress)";

                case 1012:
                case 1022:
                    return " (Does not have  admin permissions)";

                case 1013:
                    return " (Trying to install older revision. Please uninstall/disable any existing flash players.)";

                case 1025:
                    return " (Existing player in use)";

                case 3010:
                    return " (A restart is required)";

                case 2359302:
                    return " (The update is already installed)";

                default:
                    return string.Empty;
            }
        }

        private static string GetFlashTraceFilePath()
        {
            return Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Macromedia\Flash Player\Logs\" + "flashlog.txt"));
        }

        private void StartFfPlayerDownload()
        {
            StartPlayerDownload("https://downloads.example/flashplayer12-debug-FF", "Downloading Firefox Debug Player", false);
        }

        private void StartIePlayerDownload()
        {
            if (Win32.IsWin8OrLater())
            {
                var osVersion = HostMachineInformation.GetRealOSVersion();
                // Minor version 2 selects the win8 package; any other minor version on Windows 8
                // or later selects win81.
                var win8Base = (osVersion.Minor == 2) ? "win8" : "win81";
                if (HostMachineInformation.Is64BitOS())
                {
                    StartPlayerDownload("https://downloads.example/flashplayer12-debug-IE-" + win8Base + "-x64",
                                        "Downloading IE Win8 Debug Player", true);
                }
                else
                {
                    StartPlayerDownload("https://downloads.example/flashplayer12-debug-IE-" + win8Base + "-x86",
                                        "Downloading IE Win8 Debug Player", true);
                }
            }
            else
            {
                StartPlayerDownload("https://downloads.example/flashplayer12-debug-IE", "Downloading IE Debug Player", false);
            }
        }

        private void StartPlayerDownload(string url, string label, bool installMsu)
        {
            downloadCompleted = new AutoResetEvent(false);
            using (var webClient = new System.Net.WebClient())
            {
                // The tick count keeps temp names apart. An .msu name marks a package for
                // wusa.exe, and an .exe name a self-running installer.
                var downloadLocation = installMsu ? Path.Combine(Path.GetTempPath(), "rx-fp-inst-" + DateTime.Now.Ticks.ToString() + ".msu") : Path.Combine(Path.GetTempPath(), "rx-fp-inst-" + DateTime.Now.Ticks.ToString() + ".exe");
                tempDownloadFile = downloadLocation;
                webClient.DownloadFileCompleted += DownloadFileCompleted;
                webClient.DownloadProgressChanged += DownloadProgressChanged;
                // Starts the download asynchronously, then blocks below until
                // DownloadFileCompleted sets the event. This method therefore returns only after
                // download, install and cleanup are done.
                webClient.DownloadFileAsync(new Uri(url), downloadLocation);
                PublishMessage(new Message(MessageTypes.Status, label));
                downloadCompleted.WaitOne();
                downloadCompleted.Reset();
            }
        }

        private void DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // Runs on each WebClient progress event; the percentage is forwarded, wrapped in new
            // event args.
            Progress = e.ProgressPercentage;
            FireProgressChanged(e);
        }

        private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A failed download publishes the error and releases the waiting thread. No install
            // and no temp file deletion is attempted.
            if (e.Error != null)
            {
                PublishMessage(new Message(MessageTypes.Error, "An error occurred while downloading: " + e.Error.Message));
                downloadCompleted.Set();
                return;
            }

            PublishMessage(new Message(MessageTypes.Status, "Installing..."));

            var retry = DialogResult.Retry;
            while (retry == DialogResult.Retry)
            {
                try
                {
                    Process install;
                    // An .exe installer runs with -install; anything else is handed to wusa.exe,
                    // quietly and without a restart.
                    if (tempDownloadFile.EndsWith(".exe")) install = Process.Start(tempDownloadFile, "-install");
                    else install = Process.Start("wusa.exe", "\"" + tempDownloadFile + "\" /quiet /norestart");

                    // Polls every 100 ms and calls Application.DoEvents meanwhile, so window
                    // messages on this thread keep being processed.
                    while (!install.HasExited)
                    {
                        Application.DoEvents();
                        ThreadOps.TracedSleep(100);
                    }
                    // Exit code 0, or no handler, ends the loop. Otherwise the handler's answer
                    // decides whether the installer runs again.
                    if (install.ExitCode != 0 && RunErrorOccured != null)
                    {
                        retry = HandleErrorCode(install);
                    }
                    else
                    {
                        break;
                    }
                }

                catch (Exception ex)
                {
                    if (RunErrorOccured != null)
                    {
                        retry = RunErrorOccured(
                                    String.Format(CoreResources.FlexInstallErrorMessage, ex.Message) +
                                    CoreResources.FlexInstallErrorBrowserClosedMessage,
                                    CoreResources.FlexInstallErrorTitle, MessageBoxButtons.RetryCancel,
                                    MessageBoxIcon.Error);
                    }
                    else
                    {
                        retry = DialogResult.Cancel;
                    }
                }
            }

            ThreadOps.TracedSleep(100);
            // The downloaded installer is deleted whether or not installation succeeded; then the
            // waiting download call is released.
            File.Delete(tempDownloadFile);
            downloadCompleted.Set();
        }

        private DialogResult HandleErrorCode(Process p)
        {
            DialogResult retry;
            // Codes 3010 and 2359302 are shown as OK-only warnings, so the handler answers OK, not
            // Retry, and the loop ends. Other codes offer Retry or Cancel with the code and its
            // description, for example "1025 (Existing player in use)".
            if (p.ExitCode == 3010)
            {
                retry = RunErrorOccured("A restart is required to complete installation.", "Install Complete",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (p.ExitCode == 2359302)
            {
                retry = RunErrorOccured("This version of Flash Debug player is already installed.", "Install Complete",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                retry = RunErrorOccured(
                            String.Format(CoreResources.FlexInstallErrorCodeMessage,
                                          p.ExitCode + GetErrorCodeDescription(p.ExitCode)) +
                            CoreResources.FlexInstallErrorBrowserClosedMessage,
                            CoreResources.FlexInstallErrorTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
            }
            return retry;
        }

        private void FireProgressChanged(ProgressChangedEventArgs args)
        {
            // Passes the original download args as UserState of a new event that carries the same
            // percentage.
            ProgressChanged(this,
                            new ProgressChangedEventArgs(args.ProgressPercentage, args));
        }
    }
}
