/*
 * Represents one remote WebDriver server: it tracks the connection status, the active capability
 * configuration and the browsers whose sessions live on that server. ConnectAsync checks
 * reachability, sets Status and registers the endpoint with the update scheduler. TryUpdate
 * reconnects when needed and reconciles the browsers map against the sessions the server reports
 * plus those started here. It then updates each browser through a BrowserUpdater, which kills a
 * browser after repeated failures. StartBrowser opens a new session with the active
 * configuration's capabilities and records it in both maps. Dispose detaches the handlers and
 * disposes every tracked browser.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using OpenQA.Selenium;
using Ranorex.Common;
using Ranorex.Common.Data;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting.Web;
using Ranorex.Libs;
using Ranorex.Plugin.DevTools;
using Ranorex.Plugin.Integrate;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Driver
{
    internal sealed class WebDriverEndpoint : NotifyPropertyChanged, IWebDriverEndpoint
    {
        public static readonly Readable AdditionalCapabilities = "capabilities".ToReadable();									 
        public static readonly EndpointStatus Disconnected = new DisconnectedStatus();
        public static readonly EndpointStatus Connected = new ConnectedStatus();

        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

        private readonly IEndpointInfo endpointInfo;
        private readonly IEndpointService endpointService;
        private readonly IRemoteWebDriverFactory webDriverFactory;
        private readonly IEndpointUpdateScheduler updateScheduler;
        /// <summary>
        /// Number of consecutive failed updates after which BrowserUpdater deletes the remote
        /// session and disposes the browser.
        /// </summary>
        private const int MaxFailCount = 3;
        private readonly Integrate.IWebDriverConfig config;
        private bool disposed;
        /// <summary>
        /// Once set, takes precedence over activeConfigName in ActiveConfiguration.
        /// </summary>
        private EndpointConfig explicitelyActivatedConfig;
        private Opt<Ranorex.Common.Types.CIName> activeConfigName;
        /// <summary>
        /// Keys are compared by BrowserId through the comparer, so two IBrowser objects with the
        /// same id count as one key; each browser has its own updater.
        /// </summary>
        private readonly IDictionary<IBrowser, BrowserUpdater> browsers =
            new ConcurrentDictionary<IBrowser, BrowserUpdater>(new KeyEqualityComparer<IBrowser, BrowserId>(b => b.Id));
        /// <summary>
        /// Sessions started through StartBrowser; TryUpdate merges them into the server's list, so
        /// they stay even when GetActiveBrowsers omits them.
        /// </summary>
        private readonly IDictionary<BrowserId, BrowserInfo> openedBrowsers = new ConcurrentDictionary<BrowserId, BrowserInfo>();
        private EndpointStatus status = Disconnected;

        public WebDriverEndpoint (IEndpointInfo endpointInfo, IEndpointService endpointService,
            IRemoteWebDriverFactory webDriverFactory, IEndpointUpdateScheduler updateScheduler,
            Integrate.IWebDriverConfig config)
        {
            this.endpointInfo = endpointInfo.CheckNotNull(nameof(endpointInfo));
            this.endpointService = endpointService.CheckNotNull(nameof(endpointService));
            this.webDriverFactory = webDriverFactory.CheckNotNull(nameof(webDriverFactory));
            this.updateScheduler = updateScheduler.CheckNotNull(nameof(updateScheduler));
            this.config = config.CheckNotNull(nameof(config));

            // A failure to activate the default configuration is only logged, so construction
            // still succeeds, without a named configuration.
            try
            {
                endpointInfo.GetDefaultConfiguration()
                    .Map(cfgName => { this.ActivateConfig((cfgName).ToOpt()); });
            }
            catch (Exception e)
            {
                // should not happen because configuration is checked when it is registered 
                logger.Warn(e, "Failed to activate default webdriver configuration.");
            }
        }

        #region IRemoteEndpoint API
        public event EventHandler<EventArgs> Disposed;

        public event EventHandler ActiveConfigChanged;

        public IEnumerable<INamedAction> Actions { get { return new List<NamedAction>(); } }

        /// <summary>
        /// The explicitly set configuration wins; otherwise the named one is looked up in the
        /// endpoint's configs on every access, giving null when none matches.
        /// </summary>
        internal EndpointConfig ActiveConfiguration { get { return explicitelyActivatedConfig ?? TryGetConfigFromName(activeConfigName); } }
        public Guid Id { get { return endpointInfo.Id; } }
        public Name DisplayName { get { return endpointInfo.DisplayName; } }

        public EndpointStatus Status
        {
            get { return status; }
            private set
            {
                CheckNotDisposed();
                SetProperty(ref status, value);
            }
        }

        public string DisplayText
        {
            get
            {
                var config = ActiveConfiguration?.GetAsReadableString() ??string.Empty;
                var lf = Environment.NewLine;
                // Three lines: display name, URL and configuration text, which is empty when no
                // configuration is active.
                return $"{DisplayName}{lf}{endpointInfo.Url}{lf}{config}";
            }
        }

        /// <summary>
        /// Returns a snapshot of the keys, so callers can enumerate it while TryUpdate changes the
        /// map.
        /// </summary>
        public IEnumerable<IBrowser> Browsers { get { return new List<IBrowser>(browsers.Keys); } }

        IWebDriver Ranorex.Core.IWebDriverEndpoint.StartBrowser(string browser, string url)
        {
            return this.StartBrowser(browser.ToName(), url, new OpenBrowserOptions()).Driver;
        }

        IEnumerable<IWebDriver> Ranorex.Core.IWebDriverEndpoint.WebDrivers
        {
            get
            {
                // Lazy: each enumeration reads the live map.
                return browsers.Keys.Select(b => b.Driver);
            }
        }

        string IRemoteEndpoint.DisplayName { get { return endpointInfo.DisplayName.Value; } }

        public string DefaultConfiguration { get
        {
                var defaultConfig = endpointInfo.GetDefaultConfiguration();
                return defaultConfig.HasValue ? defaultConfig.Value.Value : null;
        } }

        public string CurrentConfiguration { get { return ActiveConfiguration?.Name; } }

        public IEnumerable<WebDriverConfiguration> Configurations
        {
            get { return endpointInfo.GetEndpointConfigs().Select(cfg => new WebDriverConfiguration(cfg)).ToList(); }
        }

        /// <summary>
        /// An error status also counts as disconnected, because only the Connected status passes.
        /// </summary>
        bool IRemoteEndpoint.Disconnected { get { return Status != Connected; } }
        #endregion IRemoteEndpoint API

        public Task ConnectAsync()
        {
            CheckNotDisposed();
            // If the reachability check faults, t.Result rethrows inside the continuation; the
            // returned task then faults, Status stays as it was and the scheduler is not told.
            return endpointService.IsReachableAsync(endpointInfo.Url).ContinueWith(t =>
            {
                this.OnEndpointConnected((t.Result));
            });
        }

        public Task DisconnectAsync()
        {
            // Only unregisters the endpoint from the scheduler; Status and the browser maps are
            // left as they are.
            return Task.FromResult(updateScheduler.RemoveEndpoint(this));
        }

        public IBrowser StartBrowser(Name browserName, string url, OpenBrowserOptions options = new OpenBrowserOptions())
        {
            Report.Info("Opening webdriver browser with configuration '" + (ActiveConfiguration?.Name??"<None>") + "'.");
            CheckNotDisposed();
            // Without an active configuration, an empty capability map is sent.
            var config = ActiveConfiguration?.GetAsDictionary() ?? new Dictionary<string, object>();
            IRemoteWebDriver driver = webDriverFactory.CreateNew(browserName.Value, endpointInfo.Url, config);
            BrowserId id = driver.BrowserId;
            var descriptor = new Browser(id, driver, this.config); 
            AddBrowser(descriptor);
            // Recorded in both maps: browsers for updates and openedBrowsers so that TryUpdate
            // keeps the session. Both Add calls throw if the id is already present, at which point
            // the session has already been created.
            openedBrowsers.Add(id, new BrowserInfo(id.Value, driver.Capabilities.All));
            // Navigation happens only after the browser is registered.
            driver.GoToUrl(url);
            if (options.Maximize)
            {
                descriptor.Driver.Maximize();
            }
            return descriptor;
        }

        public IDevToolsSession GetDevToolsSession()
        {
            CheckNotDisposed();
            // Uses only the first browser's DevTools session; with no browsers the result is null.
            if (Browsers.IsEmpty())
            {
                return null;
            }

            var devToolsSessionImpl = Browsers.First().GetDevToolsSession();
            return (devToolsSessionImpl == null)
                ? null
                : new DevToolsSession(devToolsSessionImpl);
        }

        public void TryUpdate()
        {
            try
            {
                logger.Trace($"Updating endpoint {this}");
                this.CheckNotDisposed();
                if (this.Status != Connected)
                {
                    logger.Trace($"Endpoint {this} not connected, will be reconnected.");
                    EndpointExtensions.ReconnectAsync(this).Wait();
                }
                // Checked again because the reconnect may leave the status unchanged. The handlers
                // are then detached and the map emptied, and execution goes on, so browsers the
                // server still reports are added back below.
                if (this.Status != Connected)
                {
                    // could not reconnect
                    logger.Trace("Endpoint connect failed. Will clear all browser sessions.");
                    ClearBrowserSessions();
                }

                // Union of the sessions the server reports and those opened here; the same id can
                // appear in both.
                var activeBrowsers = endpointService.GetActiveBrowsers(endpointInfo.Url).Concat(openedBrowsers.Values)
                    .ToList();
                // A browser has expired when no active session carries its id, for example a
                // session that was closed on the server.
                var expiredBrowsers = browsers.Keys.Where(b => !activeBrowsers.Any(ab => ab.Id.Equals(b.Id))).ToList();
                // addList is lazy, so each candidate is checked against the map at the moment the
                // loop below reaches it. When the same id appears twice, the second copy is
                // skipped because the first was just added.
                var addList = activeBrowsers.Where(ab => !browsers.Keys.Any(b => b.Id.Equals(ab.Id)));
                foreach (IBrowser expired in expiredBrowsers)
                {
                    logger.Debug($"Removing browser {expired} from endpoint {this}.");
                    // Dispose runs first. If it raises Disposed, HandleBrowserDisposed has already
                    // removed the browser, and RemoveBrowser then finds nothing to remove.
                    expired.Dispose();
                    RemoveBrowser(expired);
                }
                foreach (BrowserInfo info in addList)
                {
                    logger.Debug($"Adding browser {info} to endpoint {this}.");
                    // Builds a new driver from the capabilities the session reported.
                    AddBrowser(CreateBrowser(info));
                }

                // The updaters are copied first because a failing update may dispose its browser,
                // and through HandleBrowserDisposed that browser is removed from the map.
                foreach (var plan in browsers.Values.ToList())
                {
                    plan.Update();
                }
				
            } catch (Exception e)
            {
                // If the endpoint is disposed, the Status setter throws again, so an
                // ObjectDisposedException leaves TryUpdate.
                SetIntoErrorState(e);
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            // Handlers are detached before disposing, so the browsers' Disposed events do not
            // remove entries from the map while it is being iterated.
            foreach (IBrowser p in browsers.Keys)
            {
                p.Disposed -= HandleBrowserDisposed;
            }
            foreach (IBrowser b in browsers.Keys)
            {
                b.Dispose();
            }
            browsers.Clear();
            // The flag makes later Dispose calls return at once and makes the other members throw
            // ObjectDisposedException.
            this.disposed = true;
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        void Ranorex.Core.IWebDriverEndpoint.ActivateConfiguration(WebDriverConfiguration config)
        {
            // Sets the explicit configuration, which overrides any named one until it is replaced.
            explicitelyActivatedConfig = config.Config;
            ActiveConfigChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ActivateConfig(Opt<CIName> configName)
        {
            // An unknown name throws and leaves the active name unchanged; an empty Opt passes and
            // clears the name.
            if (configName.HasValue && this.TryGetConfigFromName(configName) == null)
            {
                var cfgs = this.Configurations.Select(c => c.Name).ToSetString();
                throw new ArgumentException($"Cannot activate endpoint configuration '{configName.Value}' as it does not exist. " +
                                            $"Available configurations are '{cfgs}'.");
            }
            activeConfigName = configName;
            ActiveConfigChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ActivateConfig(string config)
        {
            // The JSON form skips the name check that applies to named configurations.
            var wdCfg = WebDriverConfiguration.FromJson(config);
            explicitelyActivatedConfig = wdCfg.Config;
            ActiveConfigChanged?.Invoke(this, EventArgs.Empty);
        }
        
        public Task MakeCurrentHostAsync()
        {
            var rep = RuntimeEndpoint.CreateFromExisting(
                new Integrate.WebDriverRemotePlugin(),
                endpointInfo,
                this,
                RemotePluginService.Instance
            );
            // Makes the wrapped endpoint the current root on a pool thread.
            return Task.Run(()=> {
                RemotePluginService.Instance.MakeCurrentRoot(rep);
            });
        }

        public override string ToString()
        {
            return $"{"WebDriverEndpoint"} {DisplayName} {Id}";
        }
        #region private helper methods
        private void AddBrowser(IBrowser b)
        { 
            b.Disposed += HandleBrowserDisposed;
            // The handler is attached before Add, which throws on a duplicate id.
            browsers.Add(b, new BrowserUpdater(this, b));
        }

        private void RemoveBrowser(IBrowser b)
        { 
            b.Disposed -= HandleBrowserDisposed;
            // The browser is also dropped from openedBrowsers, so TryUpdate no longer keeps a
            // disposed browser that was started here.
            openedBrowsers.Remove(b.Id);
            browsers.Remove(b);
        }

        private void ClearBrowserSessions()
        {
            foreach (IBrowser p in browsers.Keys)
            {
                p.Disposed -= HandleBrowserDisposed;
            }
            browsers.Clear();
        }

        private void HandleBrowserDisposed (object sender, EventArgs e)
        {
            RemoveBrowser((IBrowser) sender);
        }

        private void SetIntoErrorState (Exception exc)
        {
            Status = new ErrorEndpointStatus(exc);
        }

        private void OnEndpointConnected(bool endpointReachable)
        {
            Status = endpointReachable
                ? Connected
                : Disconnected;
            // The endpoint is registered with the scheduler whether or not it is reachable.
            this.updateScheduler.AddEndpoint(this);
        }

        private void CheckNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(Localization.ErrorObjectDisposed);
            }
        }

        private IBrowser CreateBrowser (BrowserInfo browserInfo)
        {
            // Copies the capabilities so the factory receives its own map.
            var sessionCapabilities = new Dictionary<string, object>(browserInfo.Capabilities);																
			IRemoteWebDriver driver = webDriverFactory.CreateNew(endpointInfo.Url, sessionCapabilities);
			return new Browser (browserInfo.Id, driver, config);
        }
        
       private EndpointConfig TryGetConfigFromName(Opt<CIName> configName)
        {
            // Matches by building a CIName from each config's name and comparing it with ==.
            bool HasRequestedName(EndpointConfig c) { return configName.Value == new CIName(c.Name); } 

            // The first match wins; an empty name gives null.
            return configName.HasValue ? this.endpointInfo.GetEndpointConfigs().FirstOrDefault(HasRequestedName) : null;
        }
        #endregion

        #region Helper Claeses
        private class ConnectedStatus : EndpointStatus
        {
            public ConnectedStatus() : base("connected")
            {
            }

            public override string ToLocalizedString()
            {
                return Localization.LabelEndpointStatusConnected;
            }
        }

        private class DisconnectedStatus : EndpointStatus
        {
            public DisconnectedStatus() : base("disconnected")
            {
            }

            public override string ToLocalizedString()
            {
                return Localization.LabelEndpointStatusOffline;
            }
        }

        /// <summary>
        /// Keeps the exception but reports only the fixed text "Error".
        /// </summary>
        private sealed class ErrorEndpointStatus : EndpointStatus
        {
            private readonly Exception error;

            public ErrorEndpointStatus(Exception error) : base("error")
            {
                this.error = error.CheckNotNull(nameof(error));
            }

            public override string ToLocalizedString()
            {
                return "Error";
            }
        }

        /// <summary>
        /// Counts consecutive failed updates for one browser; any successful update resets the
        /// count to zero.
        /// </summary>
        private class BrowserUpdater
        {
            private readonly WebDriverEndpoint endpoint;
            private readonly IBrowser browser;
            private int counter;

            public BrowserUpdater(WebDriverEndpoint ep, IBrowser browser)
            {
                this.endpoint = ep;
                this.browser = browser;
            }

            public void Update()
            {
                try
                {
                    logger.Debug($"Updating browser {browser} for endpoint {endpoint}.");
                    browser.Update();
                    counter = 0;
                }
                catch (Exception e)
                {
                    counter++;
                    logger.Warn(e, $"Failed to update browser document list for browser '{browser}' {counter}x times.");
                    // With MaxFailCount at 3, three failures in a row kill the browser, while
                    // fail, fail, succeed, fail only reaches 1.
                    if (counter >= MaxFailCount)
                    {
                        KillBrowserCompletely();
                    }
                }
            }

            private void KillBrowserCompletely()
            {
                // Deleting the remote session can fail, for example when the server is
                // unreachable; the local browser is disposed either way.
                try
                {
                    browser.KillRemote();
                }
                catch (Exception e)
                {
                    logger.Warn(e, $"Failed to delete remote session for browser '{browser}'.");
                }

                browser.Dispose();
            }
        }
        #endregion

    }
}
