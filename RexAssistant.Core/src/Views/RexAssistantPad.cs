/*
 * Hosts the web UI in a WebView2 and connects it to a chat view model through one ActionDispatcher
 * and a MessageHandler that routes page messages by action name. Initialization runs once, on the
 * first Loaded, and builds the manager, dispatcher, view model and handlers before starting the
 * browser. The same Grid is moved between the pad and a floating Window, so undocking and
 * redocking keep the live web view. _lifecycle gates message handling, and DisposeAsync marks it
 * disposing before tearing anything down.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.SharpDevelop.Gui;
using Microsoft.Web.WebView2.Wpf;
using NLog;
using RexAssistant.Core.Interop;
using RexAssistant.Core.Interop.CommandHandlers;
using RexAssistant.Core.Resources;
using RexAssistant.Core.Services;
using RexAssistant.Core.Services.Trial;

namespace RexAssistant.Core.Views
{
    /// <summary>
    /// The assistant's panel: hosts the web UI in a WebView2 control, hands the page's commands to their handlers and
    /// the view model's actions back to the page, and floats or docks itself on the page's window commands.
    /// </summary>
    public class RexAssistantPad : UserControl, IPadWindowController
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IChatSessionState _state;
        private readonly PadLifecycleManager _lifecycle = new PadLifecycleManager();
        private readonly Grid _host = new Grid();
        /// <summary>
        /// Added to the Grid after the web view, so it draws on top of it until the
        /// StateInitialized handler collapses it.
        /// </summary>
        private readonly TextBlock _spinner = new TextBlock { Text = "…", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        private readonly WebView2 _webView = new WebView2();
        /// <summary>
        /// These three stay null until InitializeAsync runs; SendDockStateAsync checks for that.
        /// </summary>
        private WebView2Manager _webViewManager;
        private ActionDispatcher _actionDispatcher;
        private MessageHandler _messageHandler;
        /// <summary>
        /// Non-null exactly while the panel floats; IsFloating is derived from it.
        /// </summary>
        private Window _floatingWindow;

        public event EventHandler DockStateChanged;

        public RexAssistantPad(IChatSessionState state)
        {
            _state = state ?? throw new ArgumentNullException(nameof(state));
            _host.Children.Add(_webView);
            _host.Children.Add(_spinner);
            Content = _host;
            // Exceptions cannot escape this async handler because InitializeAsync catches them
            // all.
            Loaded += async (sender, e) => await InitializeAsync();
        }

        /// <summary>
        /// Never null, despite the nullable type.
        /// </summary>
        public bool? IsFloating => _floatingWindow != null;

        private async Task InitializeAsync()
        {
            // Loaded can fire again, and the manager is assigned first thing below, so later calls
            // return at once; a failed attempt is not retried.
            if (_webViewManager != null || _lifecycle.IsDisposing)
                return;

            try
            {
                _webViewManager = new WebView2Manager(_webView);
                _actionDispatcher = new ActionDispatcher(_webView);

                var licenseProvider = new RanorexLicenseProvider();
                var viewModel = new ChatbotViewModel(
                    new EllaRaProxyService(licenseProvider),
                    _actionDispatcher,
                    _state,
                    new RegistryThemeProvider(),
                    new RanorexLocaleProvider(),
                    new SessionContext(),
                    licenseProvider,
                    new RexAssistantAcknowledgmentSettingsProvider(),
                    TrialTokenService.CreateDefault(ElementEngineLicenseSource.Instance));

                _messageHandler = new MessageHandler(_actionDispatcher);
                _messageHandler.RegisterHandler("ReactReady", new ReactReadyHandler(_actionDispatcher, viewModel, this));
                _messageHandler.RegisterHandler("StateInitialized", new StateInitializedHandler(() => _spinner.Visibility = Visibility.Collapsed));
                _messageHandler.RegisterHandler("SendMessage", new SendMessageHandler(_actionDispatcher, viewModel));
                _messageHandler.RegisterHandler("RetryMessage", new RetryMessageHandler(_actionDispatcher, viewModel));
                _messageHandler.RegisterHandler("CancelRequest", new CancelRequestHandler(_actionDispatcher, viewModel));
                _messageHandler.RegisterHandler("ClearChat", new ClearChatHandler(_actionDispatcher, viewModel));
                _messageHandler.RegisterHandler("RetryHealthCheck", new RetryHealthCheckHandler(_actionDispatcher, viewModel));
                _messageHandler.RegisterHandler("WindowControlAction", new WindowControlHandler(_actionDispatcher, this));
                _messageHandler.RegisterHandler("AcknowledgePrivacy", new AcknowledgePrivacyHandler());
                _messageHandler.RegisterHandler("AcceptFirstMessageCaution", new AcceptFirstMessageCautionHandler());

                // Subscribed before the browser starts, so early page messages reach this handler;
                // they are dropped unless _lifecycle reports operational.
                _webViewManager.WebMessageReceived += async (sender, e) =>
                {
                    if (_lifecycle.IsOperational)
                        await _messageHandler.OnWebMessageReceivedAsync(((WebMessageReceivedEventArgs)e).Json);
                };
                await _webViewManager.InitializeAsync();
                _lifecycle.MarkInitialized();
            }
            catch (Exception ex)
            {
                // Only logged; the spinner then stays visible because StateInitialized never
                // arrives.
                Logger.Error(ex, "RexAssistantPad: initialization failed");
            }
        }

        /// <summary>
        /// Tells the page whether the panel floats.
        /// </summary>
        public Task SendDockStateAsync()
        {
            // Before initialization there is no dispatcher, so nothing is sent.
            if (_actionDispatcher == null)
                return Task.CompletedTask;

            return _actionDispatcher.SendActionAsync(new InteropMessage
            {
                Action = "DockStateChanged",
                Payload = new { isFloating = IsFloating == true },
                Timestamp = DateTime.UtcNow
            });
        }

        public void UndockWindow()
        {
            if (_floatingWindow != null)
                return;

            // A WPF element has one logical parent, so _host must leave the pad before the window
            // takes it.
            Content = null;
            // The window is at least 400 by 600; a pad 250 wide and 700 high opens at 400 by 700.
            _floatingWindow = new Window
            {
                Title = ResourceMessages.Toolbar_RexAssistantLabel,
                Content = _host,
                Width = Math.Max(ActualWidth, 400),
                Height = Math.Max(ActualHeight, 600)
            };
            // Closing the window from its title bar redocks the panel.
            _floatingWindow.Closed += (sender, e) => RedockWindow();
            _floatingWindow.Show();
            OnDockStateChanged();
        }

        public void RedockWindow()
        {
            var window = _floatingWindow;
            if (window == null)
                return;

            // Cleared before Close, so the Closed handler's nested call to RedockWindow finds null
            // and returns.
            _floatingWindow = null;
            window.Content = null;
            Content = _host;
            // Skipped when the window is already closed, as when this runs from its Closed
            // handler.
            if (window.IsVisible)
                window.Close();
            OnDockStateChanged();
        }

        public void CloseWindow()
        {
            // Redocks first so the host is back in the pad before the pad is hidden.
            RedockWindow();
            var pad = WorkbenchSingleton.Workbench?.GetPad(typeof(RexAssistantPadWrapper));
            if (pad != null)
                WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(pad);
        }

        /// <summary>
        /// Stops the web UI; the panel cannot be used again afterwards.
        /// </summary>
        public async Task DisposeAsync()
        {
            // Set first so incoming page messages and a late Loaded stop before teardown begins.
            _lifecycle.MarkDisposing();
            RedockWindow();
            if (_webViewManager != null)
                await _webViewManager.DisposeAsync();
            _webView.Dispose();
            _lifecycle.MarkDisposed();
        }

        private void OnDockStateChanged()
        {
            DockStateChanged?.Invoke(this, EventArgs.Empty);
            // Sent without waiting; only a faulted send is logged, as a warning.
            _ = SendDockStateAsync().ContinueWith(t => Logger.Warn(t.Exception, "RexAssistantPad: dock state not sent"),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
