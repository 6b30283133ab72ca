using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using NLog;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// One instance wraps one control. A new instance may find the control's CoreWebView2 still
    /// alive from an earlier instance.
    /// </summary>
    public class WebView2Manager : IWebView2Manager
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        // Process-wide guard so the loader is preloaded only once per process.
        private static bool _webView2LoaderPreloaded;

        /// <summary>
        /// Win32 LoadLibraryW. SetLastError lets Marshal.GetLastWin32Error report the failure code
        /// afterwards.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryW(string lpFileName);

        // Loads the architecture-specific WebView2Loader.dll next to the plugin before the default
        // native search resolves another copy.
        private static void EnsureCorrectWebView2LoaderPreloaded()
        {
            // The flag is set even when the file is missing or loading fails, so each process
            // makes only one attempt.
            if (_webView2LoaderPreloaded) return;

            // The loader is looked for in a subfolder chosen by process bitness next to this
            // assembly. For example, a 64-bit process checks pluginDir\x64\WebView2Loader.dll.
            string pluginDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty;
            string archFolder = Environment.Is64BitProcess ? "x64" : "x86";
            string preferredLoader = Path.Combine(pluginDir, archFolder, "WebView2Loader.dll");

            if (File.Exists(preferredLoader))
            {
                // Windows returns an already-loaded module when a later load asks for the same
                // name, which is how this copy takes precedence.
                if (LoadLibraryW(preferredLoader) == IntPtr.Zero)
                    Logger.Warn($"LoadLibrary failed for {preferredLoader} (Win32 error {Marshal.GetLastWin32Error()})");
                else
                    Logger.Debug($"Preloaded WebView2Loader.dll ({archFolder}) from {preferredLoader}");
            }
            else
            {
                Logger.Warn($"WebView2Loader.dll not found at {preferredLoader}; falling back to default native search");
            }

            _webView2LoaderPreloaded = true;
        }
        /// <summary>
        /// The caller supplies the WPF control. This class attaches handlers to the control's
        /// CoreWebView2 and adjusts its layout.
        /// </summary>
        private readonly WebView2 _webView2Control;
        /// <summary>
        /// Set by InitializeAsync and cleared by DisposeAsync. All event handlers are attached to
        /// this object.
        /// </summary>
        private CoreWebView2 _coreWebView2;
        private IResourceHandler _resourceHandler;
        /// <summary>
        /// Makes a second InitializeAsync on the same instance return early, instead of attaching
        /// the handlers twice.
        /// </summary>
        private bool _initialized;

        public event EventHandler NavigationStarting;

        public event EventHandler WebMessageReceived;

        public WebView2Manager(WebView2 webView2Control)
        {
            _webView2Control = webView2Control ?? throw new ArgumentNullException(nameof(webView2Control));
            Logger.Debug("WebView2Manager created");
        }

        /// <summary>
        /// True after this instance has navigated to the app index; false when CoreWebView2 is already
        /// initialized and navigation was skipped (window close/reopen).
        /// </summary>
        public bool DidNavigate { get; private set; }

        /// <summary>
        /// Initialize the WebView2 control and set up the app.local virtual host
        /// </summary>
        public async Task InitializeAsync()
        {
            try
            {
                if (_initialized)
                {
                    Logger.Warn("WebView2Manager already initialized; skipping");
                    return;
                }

                Logger.Info("Initializing WebView2");

                EnsureCorrectWebView2LoaderPreloaded();

                // A CoreWebView2 that survives on the control means the app is already loaded.
                // This flag steers both environment creation and the first navigation below.
                bool coreAlreadyInitialized = _webView2Control.CoreWebView2 != null;

                if (!coreAlreadyInitialized)
                {
                    Logger.Debug("Creating CoreWebView2Environment");
                    // Persist WebView2 profile/cache under %APPDATA% so React state and LocalStorage
                    // survive window close/reopen (each new WebView2Manager create reuses the same folder).
                    var userDataFolder = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        "Ranorex", "RexAssistant", "WebView2Cache");
                    Logger.Debug("WebView2 UserDataFolder: " + userDataFolder);
                    // A null browserExecutableFolder selects the installed WebView2 runtime.
                    var env = await CoreWebView2Environment.CreateAsync(
                        browserExecutableFolder: null,
                        userDataFolder: userDataFolder,
                        options: null);
                    Logger.Debug("CoreWebView2Environment created successfully");

                    Logger.Debug("Initializing WebView2 with environment");
                    // Binds the control to this environment. This must complete before
                    // CoreWebView2 is read below.
                    await _webView2Control.EnsureCoreWebView2Async(env);
                    Logger.Debug("CoreWebView2 initialized via EnsureCoreWebView2Async");
                }
                else
                {
                    // Reopen path: WPF control keeps CoreWebView2 alive between sessions,
                    // so reuse the existing instance.
                    Logger.Debug("CoreWebView2 already present on WPF control; skipping EnsureCoreWebView2Async");
                }

                // Both paths reach this point with a CoreWebView2 present: either
                // EnsureCoreWebView2Async completed, or the reopen check found one.
                _coreWebView2 = _webView2Control.CoreWebView2;

                Logger.Debug("CoreWebView2 reference obtained");

                // Hook navigation events
                _coreWebView2.NavigationStarting += OnNavigationStarting;
                
                Logger.Debug("Hooked NavigationStarting event");

                // External links (e.g. target="_blank") must use the system browser.
                _coreWebView2.NewWindowRequested += OnNewWindowRequested;
                
                Logger.Debug("Hooked NewWindowRequested event");

                // Hook web message events for JS→.NET communication
                _coreWebView2.WebMessageReceived += OnCoreWebMessageReceived;
                
                Logger.Debug("Hooked WebMessageReceived event");

                // Disable default context menu to provide custom one
                _coreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                
                Logger.Debug("Disabled default context menu");

                // Set up virtual host for app.local resources
                Logger.Debug("Registering resource handler for app.local requests");
                // A new handler is created on each initialization. OnWebResourceRequested uses it
                // for every request.
                _resourceHandler = new ResourceHandler();
                // Only requests that match this filter raise WebResourceRequested. Other URLs are
                // loaded normally.
                _coreWebView2.AddWebResourceRequestedFilter(
                    "https://app.local/*",
                    CoreWebView2WebResourceContext.All);

                _coreWebView2.WebResourceRequested += OnWebResourceRequested;
                
                Logger.Debug(
                    "Resource handler registered for https://app.local/*");

                // Skip Navigate when CoreWebView2 already existed (close + reopen); reloading
                // index.html here would load the app a second time.
                if (!coreAlreadyInitialized)
                {
                    var appUrl = "https://app.local/index.html";
                    Logger.Info("Navigating to " + appUrl + " (first load)");
                    // Navigation happens only after every handler is attached, so the first
                    // index.html request is already served by OnWebResourceRequested.
                    _coreWebView2.Navigate(appUrl);
                    DidNavigate = true;
                }
                else
                {
                    Logger.Info("Skipping navigate on reopen; React already loaded");
                    DidNavigate = false;
                }

                // Set only after every step has succeeded. An exception above is logged and
                // rethrown with the flag still false.
                _initialized = true;
                Logger.Info("WebView2 initialization complete");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error initializing WebView2");
                throw;
            }
        }

        /// <summary>
        /// Navigate to a URL
        /// </summary>
        public async Task NavigateAsync(string url)
        {
            try
            {
                // Before InitializeAsync, or after DisposeAsync, the call logs and returns without
                // navigating. Targets outside app.local are still cancelled by
                // OnNavigationStarting.
                if (!_initialized || _coreWebView2 == null)
                {
                    Logger.Warn("WebView2 not initialized; cannot navigate");
                    return;
                }

                Logger.Debug($"Navigating to {url}");
                _coreWebView2.Navigate(url);
                // Navigate returns at once, and this awaited completed task only satisfies the
                // async signature. Completion of this method does not mean the page has loaded.
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"Error navigating to {url}");
                throw;
            }
        }

        /// <summary>
        /// Execute JavaScript in the WebView2 context
        /// </summary>
        public async Task<string> ExecuteScriptAsync(string script)
        {
            try
            {
                // Returns null rather than a script result when not initialized, so callers must
                // handle null.
                if (!_initialized || _coreWebView2 == null)
                {
                    Logger.Warn("WebView2 not initialized; cannot execute script");
                    return null;
                }

                Logger.Debug("Executing JavaScript");
                // The result is the script's value serialized as a JSON string.
                return await _coreWebView2.ExecuteScriptAsync(script);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error executing JavaScript");
                throw;
            }
        }

        /// <summary>
        /// Forces a WPF layout pass on the control after the parent window moves. Failures are
        /// logged and swallowed.
        /// </summary>
        public void NotifyParentWindowPositionChanged()
        {
            try
            {
                // InvalidateArrange marks the arrangement as outdated, and UpdateLayout then runs
                // the layout pass synchronously.
                _webView2Control.InvalidateArrange();
                _webView2Control.UpdateLayout();
                Logger.Debug("NotifyParentWindowPositionChanged: WebView2 layout recalculated after window move");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "NotifyParentWindowPositionChanged failed");
            }
        }

        /// <summary>
        /// Dispose of the WebView2 resources
        /// </summary>
        public async Task DisposeAsync()
        {
            try
            {
                Logger.Info("Disposing WebView2Manager");
                
                // If initialization never obtained a CoreWebView2, there is nothing to unhook.
                if (_coreWebView2 != null)
                {
                    _coreWebView2.NavigationStarting -= OnNavigationStarting;
                    Logger.Debug("Unhooked NavigationStarting event");
                    
                    _coreWebView2.NewWindowRequested -= OnNewWindowRequested;
                    Logger.Debug("Unhooked NewWindowRequested event");
                    
                    _coreWebView2.WebResourceRequested -= OnWebResourceRequested;
                    Logger.Debug("Unhooked WebResourceRequested event");
                    
                    _coreWebView2.WebMessageReceived -= OnCoreWebMessageReceived;
                    Logger.Debug("Unhooked WebMessageReceived event");
                }

                // Clearing these fields lets InitializeAsync run again on this instance. The
                // control keeps its CoreWebView2, which is the reopen case InitializeAsync
                // detects.
                _coreWebView2 = null;
                _initialized = false;
                
                Logger.Info("WebView2Manager disposed");
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, unlike the other public async methods.
                Logger.Error(ex, "Error disposing WebView2Manager");
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Handle WebMessageReceived from CoreWebView2 and invoke WebView2 WebMessageReceived event
        /// </summary>
        private void OnCoreWebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // Raise the WebView2Manager's WebMessageReceived event
            WebMessageReceived?.Invoke(sender, new WebMessageReceivedEventArgs(e.WebMessageAsJson));
        }

        /// <summary>
        /// Handle navigation starting events
        /// </summary>
        private void OnNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            try
            {
                var uri = new Uri(e.Uri);
                // Cancel external links; open in default browser
                if ((uri.Scheme != "https") || (uri.Host != "app.local"))
                {
                    e.Cancel = true;
                    OpenInDefaultBrowser(e.Uri);
                    return;
                }
                // Prevent refresh navigations (user-initiated only)
                if (e.IsUserInitiated)
                {
                    // This is a substring match anywhere in the fragment or query. For example,
                    // #refresh or ?refresh=1 on a user-initiated navigation is blocked.
                    bool isRefreshAttempt = uri.Fragment.Contains("refresh") || uri.Query.Contains("refresh");
                    if (isRefreshAttempt)
                    {
                        Logger.Warn($"Blocking refresh attempt: {e.Uri}");
                        e.Cancel = true;
                        return;
                    }
                }

                Logger.Debug($"Navigation allowed: {e.Uri}");
                // Only allowed navigations reach subscribers, which receive the original
                // CoreWebView2 event args.
                NavigationStarting?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error in NavigationStarting handler");
            }
        }

        /// <summary>
        /// Prevent WebView2 from opening a popup window; load external URLs in the default browser instead.
        /// </summary>
        private void OnNewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Setting Handled to true stops WebView2 from opening its own popup window. The URL
            // then passes through the same scheme check as cancelled navigations.
            e.Handled = true;
            OpenInDefaultBrowser(e.Uri);
        }

        private void OpenInDefaultBrowser(string url)
        {
            try
            {
                // Only absolute http or https URLs reach the shell. Anything else, such as file or
                // custom schemes, is logged and skipped.
                if (!Uri.TryCreate(url, UriKind.Absolute, out var target) ||
                    (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps))
                {
                    Logger.Warn($"Not opening URL with unsupported scheme in default browser: {url}");
                    return;
                }

                // UseShellExecute hands the URL to the default browser registered for its scheme.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(target.AbsoluteUri) { UseShellExecute = true });
                Logger.Info($"Opened external URL in default browser: {url}");
            }
            catch (Exception ex)
            {
                // Launch failures are only logged, so the navigation and new-window handlers never
                // receive an exception from here.
                Logger.Warn(ex, $"Failed to open external URL in default browser: {url}");
            }
        }

        /// <summary>
        /// Handle resource requests for the virtual host
        /// </summary>
        private void OnWebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
        {
            try
            {
                var uri = new Uri(e.Request.Uri);
                // The resource handler receives the path together with any query string.
                var path = uri.PathAndQuery;
                
                Logger.Trace($"WebResourceRequested: {e.Request.Uri}");

                // When no handler exists, e.Response is left unset.
                if (_resourceHandler == null)
                {
                    Logger.Error("ResourceHandler not initialized");
                    return;
                }

                // Handle the resource request
                var stream = _resourceHandler.HandleResourceRequest(path);
                // A null stream means the handler has no such resource. e.Response again stays
                // unset.
                if (stream == null)
                {
                    Logger.Warn($"Resource not found: {path}");
                    return;
                }

                // Determine MIME type based on file extension
                var fileExtension = Path.GetExtension(path);
                var mimeType = _resourceHandler.GetMimeType(fileExtension);
                
                Logger.Trace($"Serving resource: {path} ({mimeType})");

                // HTML shell: always revalidate so rebuilt bundles are not served stale from http-cache
                // in the same window (reopen + rebuild scenario).
                string headers;
                // index.html and the bare root get Cache-Control: no-cache, so they are
                // revalidated. Other assets send only Content-Type, so for example /main.js may
                // come from the HTTP cache.
                if (path.TrimEnd('/').EndsWith("index.html") || path == "/")
                    headers = $"Content-Type: {mimeType}\r\nCache-Control: no-cache";
                else
                    headers = $"Content-Type: {mimeType}";

                // Every resource that is found is answered with status 200 OK, and its stream
                // becomes the response body.
                var response = _coreWebView2.Environment.CreateWebResourceResponse(
                    stream,
                    200,
                    "OK",
                    headers);

                e.Response = response;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failing request never escapes the
                // event handler.
                Logger.Error(ex, "Error handling WebResourceRequested");
            }
        }
    }
}
