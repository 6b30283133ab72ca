/*
 * Watches the open Ranorex solution for changes and runs a two-way TestRail synchronization.
 * StartMonitoring builds a synchronization service from the stored project settings and
 * credentials, subscribes to studio project and solution events, and sets up a watcher for .rxtst
 * files. Each handler only sets the shared hasChanges flag, and project items must first pass
 * ShouldIgnoreFileChange. OnCheckTimerElapsed consumes that flag and hands off to
 * PerformAutoSyncAsync, which ForceSyncAsync also calls directly. A run that starts while
 * isSyncing is set is skipped, and each run reports its outcome in the status bar and publishes
 * network-like failures through NetworkErrorOccurred.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Integrations.TestRail.Core.Resources;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Core.Synchronization.Results;
using Ranorex.Integrations.TestRail.Core.Utils;
using Timer = System.Timers.Timer;
using FileSystemWatcher = System.IO.FileSystemWatcher;
using FileSystemEventArgs = System.IO.FileSystemEventArgs;
using RenamedEventArgs = System.IO.RenamedEventArgs;
using NotifyFilters = System.IO.NotifyFilters;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    /// <summary>
    /// Event arguments for network errors during auto-sync
    /// </summary>
    public class AutoSyncNetworkErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The exception that failed the sync, always the outermost one, even when only an inner
        /// exception matched the network checks.
        /// </summary>
        public Exception Exception { get; }
        /// <summary>
        /// Names the failed operation; this service always passes "Auto-Sync".
        /// </summary>
        public string Operation { get; }
        /// <summary>
        /// TestRail base URI read from the store at the moment the event is raised; null when the
        /// store holds no project or URI, and optional in the constructor.
        /// </summary>
        public string ApiEndpoint { get; }

        public AutoSyncNetworkErrorEventArgs(Exception exception, string operation, string apiEndpoint = null)
        {
            Exception = exception;
            Operation = operation;
            ApiEndpoint = apiEndpoint;
        }
    }

    /// <summary>
    /// Service for monitoring project changes and triggering automatic synchronization with TestRail
    /// </summary>
    public sealed class AutoSyncService : IDisposable
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Lazy in its default thread-safe mode builds the single instance on first access of
        /// Instance; if the constructor throws, Lazy caches that exception and every later access
        /// rethrows it.
        /// </summary>
        private static readonly Lazy<AutoSyncService> instance =
            new Lazy<AutoSyncService>(() => new AutoSyncService());
        
        private const int CheckIntervalMs = 60000; // Check every 60 seconds

        // UI-independent file extensions to ignore (generated/temporary files)
        private static readonly string[] IgnoredExtensions = 
        { 
            ".bak", ".tmp", ".temp", ".rximg", ".rxrep"
        };
        
        // UserCode and repository file patterns (less specific - case-level only)
        private static readonly string[] IgnoredCodeExtensions = 
        { 
            ".cs", ".vb", ".usercode.cs", ".repository.cs"
        };
        
        /// <summary>
        /// Only applied together with IgnoredCodeExtensions: a path is skipped when it ends with
        /// one of those extensions and also contains one of these fragments, e.g.
        /// "mainrepository.cs".
        /// </summary>
        private static readonly string[] IgnoredCodePatterns = 
        { 
            "repository", ".designer.", ".generated."
        };
        
        /// <summary>
        /// Matched as substrings anywhere in the lower-cased path, so "c:/proj/bin/x.rxtst" is
        /// ignored.
        /// </summary>
        private static readonly string[] IgnoredDirectories = 
        { 
            "bin/", "obj/", "debug/", "release/"
        };
        
        /// <summary>
        /// Created in the constructor and disposed only in Dispose; StopMonitoring stops it without
        /// disposing it.
        /// </summary>
        private readonly Timer checkTimer;
        private readonly IDataStore<SyncData> store;
        /// <summary>
        /// Built by StartMonitoring; PerformAutoSyncAsync skips every run while this or
        /// studioService is null.
        /// </summary>
        private ISynchronizationService syncService;
        private IIntegrationStudioService studioService;
        /// <summary>
        /// Replaced by SetupFileSystemWatcher and reset to null by StopMonitoring; stays null when
        /// no solution directory exists.
        /// </summary>
        private FileSystemWatcher fileWatcher;
        private bool isMonitoring;
        /// <summary>
        /// Set by every change handler and cleared by StartMonitoring, StopMonitoring and
        /// OnCheckTimerElapsed, so any number of changes collapses into one pending sync.
        /// </summary>
        private bool hasChanges;
        /// <summary>
        /// Set at the start of PerformAutoSyncAsync and cleared in its finally block, so IsSyncing
        /// stays true for the whole run, including the failure path.
        /// </summary>
        private bool isSyncing;
        /// <summary>
        /// Once Dispose sets this, StartMonitoring refuses to run again.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Event raised when a network error occurs during auto-sync
        /// </summary>
        public event EventHandler<AutoSyncNetworkErrorEventArgs> NetworkErrorOccurred;

        private AutoSyncService()
        {
            // Failures are logged and rethrown; through the Lazy field, every access to Instance
            // then throws.
            try
            {
                store = Libs.Services.Locator.GetInstance<IDataStore<SyncData>>();
                checkTimer = new Timer(CheckIntervalMs);
                checkTimer.Elapsed += OnCheckTimerElapsed;
                // AutoReset makes the timer raise Elapsed repeatedly at the interval rather than
                // once.
                checkTimer.AutoReset = true;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed during AutoSyncService initialization");
                throw;
            }
        }

        public static AutoSyncService Instance => instance.Value;

        /// <summary>
        /// Gets whether the service is currently monitoring
        /// </summary>
        public bool IsMonitoring => isMonitoring;

        /// <summary>
        /// Gets whether synchronization is currently in progress
        /// </summary>
        public bool IsSyncing => isSyncing;

        /// <summary>
        /// Forces an immediate synchronization. Used for solution events.
        /// </summary>
        /// <returns>A task representing the asynchronous operation</returns>
        public async Task ForceSyncAsync()
        {
            if (!IsAutoSyncEnabled())
            {
                logger.Debug("Auto-sync is disabled, skipping forced sync");
                return;
            }

            logger.Info("Forcing auto-sync operation...");

            // PerformAutoSyncAsync applies its own checks, so a forced sync before
            // StartMonitoring, or while a run is active, only logs a warning.
            await PerformAutoSyncAsync();
        }

        /// <summary>
        /// Checks if auto-sync is enabled in the configuration
        /// </summary>
        /// <returns>True if auto-sync is enabled</returns>
        public bool IsAutoSyncEnabled()
        {
            try
            {
                // A null configuration and any load failure both count as disabled, so callers
                // never get an exception from this check.
                var config = store.Load();
                return config?.AutomaticSyncConfiguration ?? false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to check auto-sync configuration");
                return false;
            }
        }

        /// <summary>
        /// Starts monitoring for project changes and triggers auto-sync
        /// </summary>
        public void StartMonitoring()
        {
            // A second call is a no-op, and a disposed instance cannot be started again.
            if (isMonitoring || isDisposed)
            {
                return;
            }

            try
            {
                // Create sync service
                syncService = CreateSynchronizationService();
                studioService = Libs.Services.Locator.GetInstance<IIntegrationStudioService>();

                // Subscribe to project change events
                studioService.ProjectItemAdded += OnProjectItemChanged;
                studioService.ProjectItemRemoved += OnProjectItemChanged;
                studioService.ProjectItemMoved += OnProjectItemChanged;
                
                // Subscribe only to clear solution events (no application level or save events)
                studioService.SolutionLoaded += OnSolutionChanged;
                studioService.SolutionClosed += OnSolutionChanged;
                
                // Set up file system watcher for test suite files
                SetupFileSystemWatcher();

                // isMonitoring is set only after all subscriptions, so handlers that fire during
                // setup return early and do not mark changes.
                isMonitoring = true;
                hasChanges = false;

                logger.Info("AutoSyncService started monitoring project changes (timer-based auto-sync disabled)");
            }
            catch (Exception ex)
            {
                // A failed start, such as missing TestRail credentials in
                // CreateSynchronizationService, reaches the caller after logging, and isMonitoring
                // stays false.
                logger.Error(ex, "Failed to start AutoSyncService monitoring");
                StopMonitoring();
                throw;
            }
        }

        /// <summary>
        /// Stops monitoring for project changes
        /// </summary>
        public void StopMonitoring()
        {
            // Also returns when monitoring never started, so Dispose can call this
            // unconditionally.
            if (!isMonitoring)
            {
                return;
            }

            try
            {
                checkTimer.Stop();
                
                if (studioService != null)
                {
                    studioService.ProjectItemAdded -= OnProjectItemChanged;
                    studioService.ProjectItemRemoved -= OnProjectItemChanged;
                    studioService.ProjectItemMoved -= OnProjectItemChanged;
                    studioService.SolutionLoaded -= OnSolutionChanged;
                    studioService.SolutionClosed -= OnSolutionChanged;
                }

                // The watcher is detached and disposed rather than kept; the next StartMonitoring
                // creates a new one for whichever solution is open then.
                if (fileWatcher != null)
                {
                    fileWatcher.Changed -= OnTestSuiteFileChanged;
                    fileWatcher.Created -= OnTestSuiteFileChanged;
                    fileWatcher.Deleted -= OnTestSuiteFileChanged;
                    fileWatcher.Renamed -= OnTestSuiteFileRenamed;
                    fileWatcher.Dispose();
                    fileWatcher = null;
                }

                isMonitoring = false;
                hasChanges = false;

                logger.Info("AutoSyncService stopped monitoring project changes");
            }
            catch (Exception ex)
            {
                // Teardown errors are only logged, so StopMonitoring, and Dispose through it, do
                // not throw from this block.
                logger.Error(ex, "Error while stopping AutoSyncService monitoring");
            }
        }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            // Monitoring stops before the timer is disposed; isDisposed then blocks later
            // StartMonitoring calls and makes a repeated Dispose return at once.
            StopMonitoring();
            checkTimer?.Dispose();
            isDisposed = true;
            logger.Info("AutoSyncService disposed");
        }
        
        private void SetupFileSystemWatcher()
        {
            try
            {
                // Dispose existing watcher if it exists
                if (fileWatcher != null)
                {
                    fileWatcher.Dispose();
                    fileWatcher = null;
                }
                
                // With no open solution, or a directory that does not exist on disk, no watcher is
                // created and monitoring continues with studio events only.
                var rxprojDir = studioService.GetCurrentlyOpenRxSolutionDirPath();
                
                if (rxprojDir.HasValue)
                {
                    var projectDir = rxprojDir.Value.ToString();
                    if (System.IO.Directory.Exists(projectDir))
                    {
                        fileWatcher = new FileSystemWatcher(projectDir);
                        // Only test suite files are watched, in every subfolder of the solution
                        // directory, and name, folder-name and last-write changes raise events.
                        fileWatcher.Filter = "*.rxtst";
                        fileWatcher.IncludeSubdirectories = true;
                        fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
                        
                        fileWatcher.Changed += OnTestSuiteFileChanged;
                        fileWatcher.Created += OnTestSuiteFileChanged;
                        fileWatcher.Deleted += OnTestSuiteFileChanged;
                        fileWatcher.Renamed += OnTestSuiteFileRenamed;
                        
                        // Events are enabled only after all handlers are attached.
                        fileWatcher.EnableRaisingEvents = true;
                        
                        logger.Info($"AutoSyncService started watching .rxtst files in {projectDir}");
                    }
                }
            }
            catch (Exception ex)
            {
                // A watcher failure is logged as a warning and swallowed, so StartMonitoring still
                // succeeds without file watching.
                logger.Warn(ex, "Failed to setup FileSystemWatcher for .rxtst files");
            }
        }
        
        private void OnTestSuiteFileChanged(object sender, FileSystemEventArgs e)
        {
            // Watcher events arrive on thread-pool threads; the handler only sets the flag and
            // leaves the sync to the timer check.
            if (!isMonitoring)
            {
                return;
            }
            
            logger.Debug($"TestSuite file changed: {e.FullPath}");
            hasChanges = true;
        }
        
        private void OnTestSuiteFileRenamed(object sender, RenamedEventArgs e)
        {
            if (!isMonitoring)
            {
                return;
            }
            
            logger.Debug($"TestSuite file renamed: {e.OldFullPath} to {e.FullPath}");
            hasChanges = true;
        }

        private void OnProjectItemChanged(object sender, ProjectItemChangedEventArgs e)
        {
            if (!isMonitoring)
            {
                return;
            }

            // Filter out UI-independent changes (generated files, temporary files, etc.)
            if (ShouldIgnoreFileChange(e.ItemPath))
            {
                // Null or empty paths end here, because ShouldIgnoreFileChange returns true for
                // them.
                logger.Debug($"Ignoring project item change: {e.ItemPath ?? "unknown"}");
                return;
            }

            logger.Debug($"Project item changed: {e.ItemPath ?? "unknown"}");
            hasChanges = true;
        }

        private void OnSolutionChanged(object sender, EventArgs e)
        {
            if (!isMonitoring)
            {
                return;
            }

            logger.Debug("Solution changed event received");
            // Loading and closing a solution both count as a change, with no check of which
            // solution is affected.
            hasChanges = true;
        }

        private void OnCheckTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Nothing happens unless monitoring is on, no run is active and a change is pending; a
            // pending flag survives a tick skipped during a running sync.
            if (!isMonitoring || isSyncing || !hasChanges)
            {
                return;
            }

            // Check if auto-sync is still enabled
            if (!IsAutoSyncEnabled())
            {
                logger.Debug("Auto-sync is disabled, skipping sync check");
                // With auto-sync switched off, pending changes are discarded rather than kept for
                // later.
                hasChanges = false;
                return;
            }

            logger.Info("Changes detected, initiating auto-sync");
            // Cleared before the sync starts, so changes arriving during the run set the flag
            // again for a later tick; the started task is not awaited, and PerformAutoSyncAsync
            // catches its own errors.
            hasChanges = false;
            
            // Run async operation on thread pool to avoid blocking
            _ = Task.Run(PerformAutoSyncAsync);
        }

        private ISynchronizationService CreateSynchronizationService()
        {
            try
            {
                var syncData = store.Load();
                // Without a configured TestRail base URI no service can be built, and the
                // exception ends StartMonitoring.
                if (syncData?.TestRailProject?.BaseUri == null)
                {
                    throw new InvalidOperationException("TestRail project not configured - BaseUri is null");
                }

                // Try to load credentials from YAML file first
                Credentials credentials = null;
                // LoadCredentialsFromYaml returns null when no YAML config, URL or username is
                // found or loading fails, which sends control to the credential manager below.
                credentials = SynchronizationLogicFactory.LoadCredentialsFromYaml();

                // Fall back to stored credentials if YAML is not available
                if (credentials == null)
                {
                    var credentialsService = Libs.Services.Locator.GetInstance<ICredentialsService>();
                    var storedCredentials =
                        credentialsService.GetStoredCredentials(syncData.TestRailProject.BaseUri.ToString());

                    // Stored credentials are looked up by the base URI string; finding none means
                    // both sources failed and startup stops.
                    if (!storedCredentials.HasValue)
                    {
                        throw new InvalidOperationException(
                            $"No credentials found in YAML or credential manager for {syncData.TestRailProject.BaseUri}");
                    }
                    // Target comes from the stored project's base URI, while YAML credentials
                    // carry their own URL.
                    credentials = new Credentials
                    {
                        Target = syncData.TestRailProject.BaseUri.ToString(),
                        Username = storedCredentials.Value.Username,
                        Password = storedCredentials.Value.Password
                    };
                }

                var factory = new SynchronizationLogicFactory(
                    Libs.Services.Locator.GetInstance<IIntegrationStudioService>());

                // CreateSynchronization first requires username, password and target to be
                // non-null and the target to be non-empty.
                return factory.CreateSynchronization(credentials);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to create synchronization service");
                throw;
            }
        }

        private async Task PerformAutoSyncAsync()
        {
            // Both services exist only after a successful StartMonitoring.
            if (syncService == null || studioService == null)
            {
                logger.Warn("Auto-sync services are not initialized, skipping");
                return;
            }

            if (isSyncing)
            {
                logger.Warn("Sync already in progress, skipping");
                return;
            }

            // Set before the try so the finally block always clears it, on success and failure
            // alike.
            isSyncing = true;
            IStudioProgressMonitor progressMonitor = null;

            try
            {
                // Create progress monitor for UI feedback
                studioService.SafeThreadAsyncCall(() =>
                {
                    // The callback runs through SafeThreadAsyncCall and assigns the local
                    // progressMonitor; the finally block disposes it when it is non-null.
                    progressMonitor = studioService.CreateProgressMonitor();
                    progressMonitor.TaskName = "TestRail Auto-Sync";
                });

                logger.Info("Starting auto-sync operation");

                var progress = Common.Threading.IntervalProgress<string>.CreateRootTask(
                    new Common.Types.Name(ProgressLocalization.RootTaskSynchronization));

                // After this await, the rest of the method, including the catch and the status bar
                // updates, may continue on a thread-pool thread.
                var results = await syncService.SyncBothDirectionsAsync(progress)
                    .ConfigureAwait(false);

                // Log results
                var totalChanges = results.StudioChanges.Changes.Count() +
                                   results.TestRailChanges.Changes.Count();

                // Counts changes on both sides: 3 studio changes and 2 TestRail changes give 5 and
                // the text "TestRail auto-sync: 5 change(s) synchronized"; 0 gives the "No changes
                // detected" text.
                logger.Info($"Auto-sync completed: {totalChanges} changes made");

                // Show result in status bar
                var statusMessage = totalChanges > 0
                    ? $"TestRail auto-sync: {totalChanges} change(s) synchronized"
                    : "TestRail auto-sync: No changes detected";

                studioService.SetStatusBarMessage(statusMessage, false);
            }
            catch (Exception ex)
            {
                // Every failure is logged and shown in the status bar, and only those
                // IsNetworkError accepts also raise NetworkErrorOccurred; no exception leaves this
                // method, which matters because the Task.Run task is never observed.
                logger.Error(ex, "Auto-sync failed");
                
                // Check if it's a network-related error
                if (IsNetworkError(ex))
                {
                    RaiseNetworkErrorEvent(ex);
                }
                
                studioService.SetStatusBarMessage("TestRail auto-sync failed", true);
            }
            finally
            {
                ((IDisposable)progressMonitor)?.Dispose();
                isSyncing = false;
            }
        }

        /// <summary>
        /// Determines if a file path should be ignored for auto-sync purposes.
        /// Filters out UI-independent changes like generated files, backups, etc.
        /// </summary>
        private bool ShouldIgnoreFileChange(string filePath)
        {
            // Null or empty paths count as ignorable; later checks match a lower-cased copy, so
            // "Suite.BAK" and "suite.bak" are treated alike.
            if (string.IsNullOrEmpty(filePath))
            {
                return true;
            }

            var lowerPath = filePath.ToLowerInvariant();
            
            // Check UI-independent file extensions
            if (IgnoredExtensions.Any(ext => lowerPath.EndsWith(ext)) || 
                lowerPath.Contains("~"))
            {
                // Any path containing "~" is skipped whatever its extension, e.g. "~$suite.rxtst".
                return true;
            }
            
            // Check UserCode and repository files (case-level sync changes)
            if (IgnoredCodeExtensions.Any(ext => lowerPath.EndsWith(ext)) && 
                IgnoredCodePatterns.Any(pattern => lowerPath.Contains(pattern)))
            {
                // Both conditions are required: "mainrepository.cs" is skipped, while
                // "recording1.usercode.cs" contains none of the patterns and still counts as a
                // change.
                return true;
            }
            
            // Check directory patterns
            if (IgnoredDirectories.Any(dir => lowerPath.Contains(dir)))
            {
                // For example "c:/proj/obj/x.rxtst" contains "obj/" and is skipped.
                return true;
            }
            
            // Everything else, such as a .rxtst or .rxrec file, marks changes.
            return false;
        }

        /// <summary>
        /// Raises the NetworkErrorOccurred event
        /// </summary>
        private void RaiseNetworkErrorEvent(Exception ex)
        {
            try
            {
                // The store is read again to report the endpoint; a missing project or URI yields
                // a null ApiEndpoint rather than an error.
                var syncData = store.Load();
                var apiEndpoint = syncData?.TestRailProject?.BaseUri?.ToString();
                
                // Handlers run synchronously on the thread of the failing sync, and an exception
                // from a handler is caught below and only logged.
                NetworkErrorOccurred?.Invoke(this, new AutoSyncNetworkErrorEventArgs(ex, "Auto-Sync", apiEndpoint));
            }
            catch (Exception raiseEx)
            {
                logger.Error(raiseEx, "Failed to raise network error event");
            }
        }

        /// <summary>
        /// Determines if an exception is related to network connectivity issues
        /// </summary>
        private bool IsNetworkError(Exception ex)
        {
            // Checks known exception types first, then walks the InnerException chain recursively,
            // then searches the message; string.Contains is case-sensitive here, so "Network" does
            // not match "network" and "HTTP" must be upper case, and a TaskCanceledException is
            // treated as a network error too.
            return ex is System.Net.Http.HttpRequestException ||
                   ex is System.Net.WebException ||
                   ex is TaskCanceledException ||
                   ex is TimeoutException ||
                   ex is Core.RestApi.ClientException ||
                   (ex.InnerException != null && IsNetworkError(ex.InnerException)) ||
                   ex.Message.Contains("network") ||
                   ex.Message.Contains("timeout") ||
                   ex.Message.Contains("connection") ||
                   ex.Message.Contains("unreachable") ||
                   ex.Message.Contains("DNS") ||
                   ex.Message.Contains("HTTP");
        }
    }
}
