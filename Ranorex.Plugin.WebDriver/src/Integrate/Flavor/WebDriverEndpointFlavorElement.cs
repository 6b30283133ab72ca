/*
 * Exposes a WebDriver endpoint to the Ranorex element tree as a host element with no on-screen
 * area. The constructor fills delegate tables that resolve actions and attributes by name.
 * StartBrowser runs the same path whether invoked as an action or through OpenBrowser: it
 * validates its arguments, records the URL in the web page history unless disabled, and asks the
 * endpoint to start the browser. Calls into the endpoint go through wrappers that catch
 * ObjectDisposedException, disable the element, log, and fall back to a default. Screenshots merge
 * the images of all browsers the endpoint reports.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Core.Config;
using Ranorex.Core.Remoting;
using Ranorex.Libs.Collections;
using Ranorex.Core.Remoting.Web;
using Ranorex.Core.Utils.Xml;
using Ranorex.Libs;
using Ranorex.Plugin.Controls;
using Ranorex.Plugin.Driver;
using IWebDriverEndpoint = Ranorex.Plugin.Driver.IWebDriverEndpoint;
using Ranorex.Plugin.Integrate.Capabilities;
using Ranorex.Plugin.Integrate.Capabilities.Actions;
using static Ranorex.Imaging;

using Descriptor = Ranorex.Core.Descriptor;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using NLog;

#nullable enable

namespace Ranorex.Plugin.Integrate.Flavor
{
    internal sealed class WebDriverEndpointFlavorElement : FlavorElement, IOpenBrowser, Core.Remoting.IRemoteElement, IGetDevToolsSession
    {
        /// <summary>
        /// Every endpoint access goes through TryExecute or TryGetProperty, so a disposed endpoint
        /// degrades to default values instead of throwing.
        /// </summary>
        private readonly IWebDriverEndpoint endpoint;
        /// <summary>
        /// Maps each action name to an invoker that receives this element and the raw argument
        /// array.
        /// </summary>
        private readonly CaseInsensitiveDictionary<Func<WebDriverEndpointFlavorElement, Object[], Object>> actionInvokers = new CaseInsensitiveDictionary<Func<WebDriverEndpointFlavorElement, Object[], Object>>();
        /// <summary>
        /// Maps each attribute name to a getter. Names without an entry make GetAttributeValue
        /// return null.
        /// </summary>
        private readonly CaseInsensitiveDictionary<Func<Object>> attributeGetters = new CaseInsensitiveDictionary<Func<Object>>();
        /// <summary>
        /// Starts true and is set false only by Invalidate, after an endpoint call throws
        /// ObjectDisposedException. Nothing resets it.
        /// </summary>
        private bool valid = true;

        public WebDriverEndpointFlavorElement(IWebDriverEndpoint endpoint) : base("webdriver")
        {
            this.endpoint = endpoint.CheckNotNull(nameof(endpoint));
            InitInvokeActionDelegates();
            InitGetAttributeDelegates();
        }

        /// <summary>
        /// Yields an empty sequence instead of throwing once the endpoint is disposed.
        /// </summary>
        public IEnumerable<IBrowser> Browsers => TryGetProperty(e => e.Browsers, Enumerable.Empty<IBrowser>());

        public override Rectangle ElementRectangle => Rectangle.Empty;

        /// <summary>
        /// Turns false after the first endpoint call that fails with ObjectDisposedException.
        /// </summary>
        public override bool Enabled => valid;

        public override bool HasFocus => false;

        public override bool IsClientRectangle => false;

        public override bool Valid => true;

        public override bool Visible => true;

        public override bool EnsureVisible() => true;

        public override void Focus()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unknown attribute names return null rather than throwing.
        /// </summary>
        public override object GetAttributeValue(Element element, string name)
        {
            if (attributeGetters.TryGetValue(name, out var attributeGetter))
            {
                return attributeGetter();
            }

            return null;
        }

        /// <summary>
        /// The endpoint has no visual children, so point lookup returns an empty lineage and tells
        /// the caller to search the hierarchy instead.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchHierarchy;
            return new LinkedList<FlavorElement>();
        }

        /// <summary>
        /// Reports a host role whose only and preferred capability is the endpoint capability. That
        /// capability declares the StartBrowser action and the DisplayName attribute served here.
        /// </summary>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Host;
            var cap = Capabilities.WebDriverEndpointCapability.Identifier;
            capabilities = new string[] { cap };
            preferredCap = cap;
        }

        /// <summary>
        /// Names without a registered invoker throw InvalidOperationException, with a localized
        /// message naming this type and the action.
        /// </summary>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (actionInvokers.TryGetValue(name, out var action))
            {
                return action(this, args);
            }
            else
            {
                throw new InvalidOperationException(
                    string.Format(Localization.ErrorActionNotSupported2A, nameof(WebDriverEndpointFlavorElement), name));
            }
        }
        public override void SetAttributeValue(Element element, string name, object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps the Ranorex browser name first, then runs the same path as the StartBrowser action.
        /// For example, "ie" becomes "InternetExplorer" because the map ignores case, while
        /// "Chrome" passes through unchanged.
        /// </summary>
        public void OpenBrowser(string browser, string url, OpenBrowserOptions options)
        {
            WebDriverEndpointFlavorElement.StartBrowserAction.Invoke(this,
                new object[]{ MapRxBrowserNameToWebDriverName(browser), url, options });
        }

        public override string ToString()
        {
            return $"FlavorElement {endpoint.ToString()}";
        }

        /// <summary>
        /// Each browser's screenshot is cloned into a Bitmap and paired with the browser name
        /// before CombineScreenshots merges them. A browser whose screenshot is null or not an
        /// Image contributes a null bitmap. A disposed endpoint gives an empty list.
        /// </summary>
        public Bitmap CaptureRootScreenshot()
        {
            var screenshots = Browsers
                .Select(b => Tuple.Create((b.GetScreenshot() as Image)?.Clone() as Bitmap, b.Name.Value))
                .ToList();
            return CombineScreenshots(screenshots);
        }

        public Bitmap CaptureScreenshot()
        {
            return CaptureRootScreenshot();
        }

        public void Touch(Ranorex.Core.Recorder.Touch.TouchEvent evt)
        {
            throw new NotSupportedException();
        }

        public void Swipe(Ranorex.Core.Recorder.Touch.SwipeEvent evt)
        {
            throw new NotSupportedException();
        }

        public void PressKeys(string keySequence)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only starts the refresh and returns without waiting for any browser.
        /// </summary>
        public void Update()
        {
            BeginUpdateAsync();
        }

        /// <summary>
        /// Yields null when the endpoint is disposed.
        /// </summary>
        public IDevToolsSession GetDevToolsSession()
        {
            return TryExecute(e => e.GetDevToolsSession(), null);
        }

        /// <summary>
        /// Each browser's Update runs on its own discarded thread-pool task. Exceptions from it are
        /// not observed here, and updates of different browsers may run at the same time.
        /// </summary>
        public void BeginUpdateAsync()
        {
            foreach (var browser in Browsers)
            {
                _ = Task.Run(() => browser.Update());
            }
        }

        /// <summary>
        /// Identifies the element at runtime by the literal "endpoint" and the endpoint Id, falling
        /// back to Guid.Empty once the endpoint is disposed.
        /// </summary>
        protected override object[] GetRuntimeTokenValues()
        {
            return new object[] { "endpoint", TryGetProperty(e => e.Id, Guid.Empty) };
        }

        /// <summary>
        /// Case-insensitive lookup. Names not in the map are returned exactly as given.
        /// </summary>
        private static string MapRxBrowserNameToWebDriverName(string input)
        {
            var nameIfMapped = RxToWebDriverBrowserNameMap.TryGetValue(input, out string mapped);
            return nameIfMapped ? mapped : input;
        }

        private void InitInvokeActionDelegates()
        {
            // The key equals StartBrowserAction.ActionName, so the action declared by the endpoint
            // capability dispatches here.
            actionInvokers.Add("StartBrowser", WebDriverEndpointFlavorElement.StartBrowserAction.Invoke);
        }

        private void InitGetAttributeDelegates()
        {
            // A disposed endpoint yields a Name of "invalid" instead of throwing.
            attributeGetters.Add("DisplayName", () => TryGetProperty(e => e.DisplayName, new Name("invalid")));
            attributeGetters.Add("RanorexVersion", () => RanorexEnvironment.RanorexVersion.ToString());
            attributeGetters.Add("MachineName", () => TryGetProperty(e => e.DisplayName, new Name("invalid")));
        }

        private void Invalidate()
        {
            valid = false;
        }

        /// <summary>
        /// Shared guard: ObjectDisposedException from the endpoint disables this element, is logged
        /// at debug level and turns into defaultValue. Any other exception propagates to the
        /// caller.
        /// </summary>
        private T TryExecute<T>(Func<IWebDriverEndpoint, T> func, T defaultValue)
        {
            try
            {
                return func(endpoint);
            }
            catch (ObjectDisposedException odx)
            {
                Invalidate();
                Logger.Debug("Endpoint disposed:", odx);
                return defaultValue;
            }
        }

        /// <summary>
        /// Same guard for calls without a result. StartBrowser goes through here, so on a disposed
        /// endpoint the start is skipped and the exception does not reach the caller.
        /// </summary>
        private void TryExecute(Action<IWebDriverEndpoint> action)
        {
            try
            {
                action(endpoint);
            }
            catch (ObjectDisposedException odx)
            {
                Invalidate();
                Logger.Debug("Endpoint disposed:", odx);
            }
        }

        /// <summary>
        /// Same guard as the result-returning TryExecute, used for reading endpoint properties.
        /// </summary>
        private T TryGetProperty<T>(Func<IWebDriverEndpoint, T> accessor, T defaultValue)
        {

            try
            {
                return accessor(endpoint);
            }
            catch (ObjectDisposedException odx)
            {
                Invalidate();
                Logger.Debug("Endpoint disposed:", odx);
                return defaultValue;
            }
        }

        /// <summary>
        /// Describes the action that starts a browser on the endpoint. Its static Invoke is both
        /// the registered action invoker and the target of OpenBrowser.
        /// </summary>
        public sealed class StartBrowserAction :
            ActionDescriptor
        {
            /// <summary>
            /// Positional contract: argument 0 is the browser and argument 1 the URL, both required
            /// strings. Argument 2 is the optional OpenBrowserOptions.
            /// </summary>
            private static readonly ParamsContract<string, string, OpenBrowserOptions> ParamsContract =
                new ParamsContract<string, string, OpenBrowserOptions>(
                    new ParamsContractEntry<string>()
                    {
                        ArgumentName = ArgBrowser,
                        Required = true,
                    },
                    new ParamsContractEntry<string>()
                    {
                        ArgumentName = ArgUrl,
                        Required = true,
                        DefaultValue = default(OpenBrowserOptions)
                    },
                    new ParamsContractEntry<OpenBrowserOptions>()
                    {
                        ArgumentName = "Open Browser Options",
                        Required = false
                    });

            public const string ActionName = "StartBrowser";
            internal const string ArgBrowser = "Browser";
            internal const string ArgUrl = "Url";

            public StartBrowserAction() :
                base(ActionName,
                    Localization.StartBrowserActionDescription,
                    new ReturnArgument<string>(Localization.StartBrowserReturnsDescription),
                    InitArguments)
            {
                // The history is created once per descriptor and captured by the control factory,
                // so every control it creates shares this instance.
                var history = CreateHistory();
                CreateCustomArgumentsControl = () => new StartBrowserActionsControl(history);
                ProvideErrorMessage = CreateErrorMessage;
            }

            /// <summary>
            /// Only browser and URL are declared as arguments. The options value is read
            /// positionally by Invoke but has no descriptor entry.
            /// </summary>
            private static IList<ActionDescriptor.Argument> InitArguments =>
                new[]
                {
                    new ActionDescriptor.Argument(ArgBrowser, typeof(string), Localization.BrowserArgDescription),
                    new ActionDescriptor.Argument(ArgUrl, typeof(string), Localization.UrlArgDescription)
                };

            /// <summary>
            /// Validate runs before any argument is read. Browser and URL are then trimmed, so "
            /// chrome " becomes "chrome".
            /// </summary>
            public static object Invoke(WebDriverEndpointFlavorElement wdefe, object[] args)
            {
                ParamsContract.Validate(args);

                var browserToStart = ParamsContract.Arg0(args).Trim();
                var urlToNavigiate = ParamsContract.Arg1(args).Trim();

                var options = ParamsContract.Arg2(args);

                // Creates a new history object for each call and adds the URL to it, unless a
                // DisableHistory scope is active.
                if(!disableHistory)
                {
                    var history = CreateHistory();
                    history.Add(urlToNavigiate.ToName());
                }
                wdefe.TryExecute(e => e.StartBrowser(browserToStart.ToName(), urlToNavigiate, options));
                return Localization.Success;
            }

            /// <summary>
            /// Static and shared by every caller. It is true only while a DisableHistory scope is
            /// open.
            /// </summary>
            private static bool disableHistory = false;

            /// <summary>
            /// Scope that turns history recording off. The constructor takes a static lock and sets
            /// the flag; Dispose clears the flag and releases the lock. Only one scope can be open
            /// at a time, and another thread blocks in the constructor. Dispose must run on the
            /// creating thread, because Monitor.Exit on another thread throws
            /// SynchronizationLockException.
            /// </summary>
            private class DisableHistory :
                IDisposable
            {
                private static readonly object EnsureOnlyOneDisableContextActive = new object();
                public DisableHistory()
                {
                    Monitor.Enter(EnsureOnlyOneDisableContextActive);
                    disableHistory = true;
                }

                public void Dispose()
                {
                    disableHistory = false;
                    Monitor.Exit(EnsureOnlyOneDisableContextActive);
                }
            }

            /// <summary>
            /// Dispose the result, for example with a using block, so the lock is released and
            /// recording resumes.
            /// </summary>
            internal static IDisposable __ForTestingOnly__DisableHistory() => new DisableHistory();

            /// <summary>
            /// Outside a Ranorex application the history gets no store. Otherwise UIConfig's
            /// key-value store backs it.
            /// </summary>
            private static WebPageHistory CreateHistory()
            {
                Opt<IKeyValueStore> store = Opt<IKeyValueStore>.None;
                if(RanorexEnvironment.IsRanorexApplication)
                {
                    store = ((IKeyValueStore)UIConfig.Instance).ToOpt();
                }
                return new WebPageHistory(store);
            }

            /// <summary>
            /// Rebuilds the message from the raw arguments, trimming browser and URL as Invoke
            /// does. The format receives the URL before the browser.
            /// </summary>
            private string CreateErrorMessage(Exception exception, object[] argumentValues)
            {
                var browser = ParamsContract.Arg0(argumentValues).Trim();
                var url = ParamsContract.Arg1(argumentValues).Trim();

                return string.Format(Localization.ErrorStartBrowserAction2A, url, browser);
            }
        }

        /// <summary>
        /// OrdinalIgnoreCase lets "ie" and "Ie" map as well. IE is the only name renamed.
        /// </summary>
        private static readonly Dictionary<string, string> RxToWebDriverBrowserNameMap =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"IE", "InternetExplorer" },
            };
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
