/*
 * Drives desktop applications through Ranorex to serve WebDriver-style commands: it starts and
 * tracks application processes, acts on the active window, and finds, reads and manipulates UI
 * elements. Every UI-touching method runs its work through Sta.Call, so Ranorex is only used on
 * the single STA worker thread. Found elements are registered in elementMap under the session id,
 * and the returned ids are turned back into elements by ResolveElement on later calls. Clicks,
 * clears, typing and element-relative pointer moves record elements in seenElements, which
 * GetActiveElement later scans for focus. OnSessionCreated starts the app and configures
 * RanorexEnv, and OnShutdown closes the processes.
 */
using System.Drawing;
using System.Windows.Forms;
using RanorexDriver.Interfaces;
using RanorexDriver.Model;
using RanorexDriver.Server;
using Ranorex;
using Ranorex.Core;
using Ranorex.SharedWeb.ObroNix;
using Ranorex.SharedWeb.ObroNix.Collections;
using Ranorex.SharedWeb.ObroNix.Web.WebApi;
using ElementCollection = System.Collections.Generic.List<RanorexDriver.Model.WebDriverElement>;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RanorexDriver
{
    public class RanorexDriverImpl : IWebDriverImpl
    {
        /// <summary>
        /// Maps a WebDriver pointer button index to a mouse button: 0 left, 1 middle, 2 right, 3
        /// and 4 the extra buttons. Any index outside 0–4 throws IndexOutOfRangeException in
        /// PerformInputActions.
        /// </summary>
        private static readonly MouseButtons[] ButtonMap =
        {
            MouseButtons.Left,
            MouseButtons.Middle,
            MouseButtons.Right,
            MouseButtons.XButton1,
            MouseButtons.XButton2
        };

        /// <summary>
        /// Capacity of seenElements. SendKeysToElement also uses it as its key-press duration in
        /// milliseconds.
        /// </summary>
        private const int NumberOfFocusedTrackedElements = 20;

        private readonly WebDriverSession session;
        private readonly List<System.Diagnostics.Process> processes = new List<System.Diagnostics.Process>();
        private readonly ElementMap elementMap = new ElementMap();
        /// <summary>
        /// Each TrackElement call appends an element and its parent, so this 20-slot buffer covers
        /// about the last 10 interactions.
        /// </summary>
        private readonly RingBuffer<Element> seenElements = new RingBuffer<Element>(NumberOfFocusedTrackedElements, allowOverflow: true);
        private readonly UserAgentService userAgentService = ServiceContainer.Get<UserAgentService>();

        public RanorexDriverImpl(WebDriverSession webDriverSession)
        {
            session = webDriverSession;
        }

        public string GetUrl()
        {
            // Returns the process name of the first process this driver started, or an empty
            // string if none has been started.
            return processes.FirstOrDefault()?.ProcessName ?? "";
        }

        public void SetUrl(string url)
        {
            if (url.Contains("://"))
            {
                //if it's an URI, get the LocalPath attribute 
                //and replace forward slashes with backward slashes (file path)
                var app = new Uri(url).LocalPath.Replace('/', '\\');
                StartApp(app, "");
            }
            else
            {
                //first token leading up to a whitespace is the process path itself, everything after that is arguments
                var app = url.UpTo(' ');
                var args = url.AfterFirst(' ');
                StartApp(app, args);
            }
        }

        public void StartApp(string processName, string args)
        {
            // start / re-start application process
            try
            {
                // Each started process is kept so that OnSessionCreated can whitelist it and
                // OnShutdown can close it. GetUrl reports the first one.
                var process = System.Diagnostics.Process.Start(processName, args);
                processes.Add(process);
            }
            catch (Exception e)
            {
                // Any start failure, such as a missing file, is reported as SessionNotCreated with
                // the underlying message appended.
                throw new WebDriverServerException(WebDriverError.SessionNotCreated,
                    $"Fail to start requested process with name {processName}. {e.Message}");
            }
        }

        public string GetTitle()
        {
            return Sta.Call(() =>
            {
                // Waits up to the session's implicit timeout for a form whose active attribute is
                // True.
                var form = GetActiveForm((int)GetSessionTimeoutMs());
                return form != null ? form.GetAttributeValueText("title") : string.Empty;
            });
        }

        public Rectangle GetWindowRect()
        {
            return Sta.Call(() =>
            {
                var form = GetActiveForm((int)GetSessionTimeoutMs());
                if (form != null)
                {
                    return form.ScreenRectangle;
                }
                else
                {
                    throw new WebDriverServerException(WebDriverError.NoSuchWindow, "No active window.", session.Id);
                }
            });
        }

        public void SetWindowRect(Rectangle rect)
        {
            Sta.Call(() =>
            {
                var form = GetActiveForm((int)GetSessionTimeoutMs());
                if (form != null)
                {
                    // Moves first and then resizes, so the window ends with the requested top-left
                    // corner and the requested size.
                    form.As<Ranorex.Form>().Move(rect.X, rect.Y);
                    form.As<Ranorex.Form>().Resize(rect.Width, rect.Height);
                }
                else
                {
                    throw new WebDriverServerException(WebDriverError.NoSuchWindow, "No active window.", session.Id);
                }
            });
        }

        public void MinimizeWindow()
        {
            Sta.Call(() =>
            {
                var form = GetActiveForm((int)GetSessionTimeoutMs());
                if (form != null)
                {
                    form.As<Ranorex.Form>().Minimize();
                }
                else
                {
                    throw new WebDriverServerException(WebDriverError.NoSuchWindow, "No active window.", session.Id);
                }
            });
        }

        public void MaximizeWindow()
        {
            Sta.Call(() =>
            {
                var form = GetActiveForm((int)GetSessionTimeoutMs());
                if (form != null)
                {
                    form.As<Ranorex.Form>().Maximize();
                }
                else
                {
                    throw new WebDriverServerException(WebDriverError.NoSuchWindow, "No active window.", session.Id);
                }
            });
        }

        public void CloseWindow()
        {
            Sta.Call(() =>
            {
                // Unlike the other window methods, this one does nothing when no active form is
                // found and does not throw NoSuchWindow.
                var form = GetActiveForm((int)GetSessionTimeoutMs());
                if (form != null)
                {
                    form.As<Ranorex.Form>().Close();
                }
            });
        }
        
        public WebDriverElement GetActiveElement()
        {
            return Sta.Call(() =>
            {
                // Scans the buffer backwards so the most recently tracked element with focus wins.
                // If none has focus, null is registered and wrapped.
                var activeElement = seenElements.ToArray().AsEnumerable().Reverse().Where(e => e.HasFocus).FirstOrDefault();
                return new WebDriverElement(elementMap.Add(session.Id, activeElement), userAgentService.IsW3CStandard);
            });
        }

        public WebDriverElement FindElement(string fromElementId, WebDriverFindBy by)
        {
            return Sta.Call(() =>
                Find(fromElementId, by, findSingle: true).FirstOrDefault()
            );
        }

        public IList<WebDriverElement> FindElements(string fromElementId, WebDriverFindBy by)
        {
            return Sta.Call(() =>
                Find(fromElementId, by, findSingle: false)
            );
        }

        public Bitmap GetScreenshot()
        {
            return Sta.Call(() =>
                Imaging.CaptureDesktopImage(System.Windows.Forms.Screen.FromPoint(Mouse.Position).Bounds)
            );
        }

        public bool IsElementSelected(string elementId)
        {
            // Rejects null or whitespace ids before switching threads. An id that is well-formed
            // but unknown fails later in ResolveElement with NoSuchElement.
            EnsureNotEmptyOrNull(elementId);

            return Sta.Call(() =>
            {
                var value = ResolveElement(elementId).GetAttributeValueText("selected");
                if (value == null)
                {
                    // element doesn't provide "selected" attribute
                    throw new WebDriverServerException(WebDriverError.InvalidElementState, "Element is not selectable.",
                        session.Id);
                }
                // The comparison is case-sensitive against "True", so any other value, including
                // "true", yields false.
                return value == Boolean.TrueString;
            });
        }

        public string GetElementProperty(string elementId, string name)
        {
            EnsureNotEmptyOrNull(elementId);
            return Sta.Call(() =>
            {
                return string.Empty;
            });
        }

        public string GetElementAttribute(string elementId, string name)
        {
            EnsureNotEmptyOrNull(elementId);

            return Sta.Call(() =>
            {
                // Any exception here yields null, including a NoSuchElement from ResolveElement
                // for an unknown id.
                try
                {
                    return ResolveElement(elementId).GetAttributeValueText(name);
                }
                catch
                {
                    // attribute does not exist - return null
                    return null;
                }
            });
        }

        public string GetElementName(string elementId)
        {
            EnsureNotEmptyOrNull(elementId);

            return Sta.Call(() => StringTools.BuildElementLabel(ResolveElement(elementId), false));
        }

        public string GetElementText(string elementId)
        {
            EnsureNotEmptyOrNull(elementId);

            return Sta.Call(() =>
            {
                var element = ResolveElement(elementId);
                // The element's content attribute, for example a text box's text, is read first.
                // The plain "text" attribute is used only when that value is null.
                var contentAttribute = GetContentAttributeName(element);
                return element.GetAttributeValueText(contentAttribute) ?? element.GetAttributeValueText("text");
            });
        }

        public Rectangle GetElementRect(string elementId)
        {
            EnsureNotEmptyOrNull(elementId);

            return Sta.Call(() => ResolveElement(elementId).ScreenRectangle);
        }

        public Bitmap GetElementScreenshot(string elementId)
        {
            EnsureNotEmptyOrNull(elementId);

            return Sta.Call(() => Imaging.CaptureImageAuto(ResolveElement(elementId), true));
        }

        public bool GetElementEnabled(string elementId)
        {
            EnsureNotEmptyOrNull(elementId);

            return Sta.Call(() => ResolveElement(elementId).Enabled);
        }

        public bool GetElementIsDisplayed(string elementId)
        {
            EnsureNotEmptyOrNull(elementId);

            return Sta.Call(() => ResolveElement(elementId).Visible);
        }

        public void ClickElement(string elementId)
        {
            EnsureNotEmptyOrNull(elementId);

            Sta.Call(() =>
            {
                var element = ResolveElement(elementId);
                // The pointer travel time comes from the session's MouseMoveTime setting. The
                // element is then tracked so GetActiveElement can find it if it took focus.
                Mouse.Click(element, Duration.FromMilliseconds(session.MouseMoveTime));
                TrackElement(element);
            });
        }

        public void ClearElement(string elementId)
        {
            EnsureNotEmptyOrNull(elementId);

            Sta.Call(() =>
            {
                var element = ResolveElement(elementId);
                var contentAttribute = GetContentAttributeName(element);
                // Clearing writes an empty string into the same content attribute that
                // GetElementText reads, rather than sending keystrokes.
                element.SetAttributeValue(contentAttribute, string.Empty);
                TrackElement(element);
            });
        }

        public void SendKeysToElement(string elementId, string text)
        {
            EnsureNotEmptyOrNull(elementId);

            Sta.Call(() =>
            {
                var element = ResolveElement(elementId);
                // WebDriver key text is converted into a Ranorex key sequence and then pressed on
                // the element.
                var ranorexKeySequence = KeysHelper.GetRanorexKeySequence(text);
                new Unknown(element).PressKeys(ranorexKeySequence, Duration.FromMilliseconds(NumberOfFocusedTrackedElements));
                TrackElement(element);
            });
        }

        public void PerformInputActions(WebDriverInputAction[] actions)
        {
            if (actions == null) return;

            Sta.Call(() =>
            {
                // Releases Ctrl, Alt and Shift before replaying. This call runs directly because
                // the code is already on the STA thread.
                ReleaseInputActions();

                // Sources are replayed one after another, each with all its actions in order,
                // rather than tick by tick across sources. An unknown action type throws after the
                // earlier actions have already been performed.
                foreach (var webDriverAction in actions)
                {
                    foreach (var action in webDriverAction.Actions)
                    {
                        if (action.Type == "pause")
                        {
                            Delay.Ms(action.Duration);
                        }
                        else if (action.Type == "pointerMove")
                        {
                            // When the origin is neither "viewport", "pointer" nor an element, the
                            // target stays at screen point (0,0).
                            var dst = Point.Empty;
                            if (action.Origin.ToString() == "viewport")
                            {
                                dst = new Point(action.X, action.Y);
                            }
                            else if (action.Origin.ToString() == "pointer")
                            {
                                var currentPos = Mouse.Position;
                                // Relative move: with the mouse at (100,50) and x=10, y=-5, the
                                // pointer moves to (110,45).
                                dst = new Point(action.X + currentPos.X, action.Y + currentPos.Y);
                            }
                            else if (action.OriginAsElement != null)
                            {
                                var element = ResolveElement(action.OriginAsElement.Id);
                                TrackElement(element);
                                // Element origin: the offset is added to the element's top-left
                                // screen corner, not its centre.
                                dst = element.ScreenLocation;
                                dst.Offset(action.X, action.Y);
                            }
                            Mouse.MoveTo(dst, Duration.FromMilliseconds(action.Duration));
                        }
                        else if (action.Type == "pointerDown")
                        {
                            Mouse.ButtonDown(ButtonMap[action.Button]);
                        }
                        else if (action.Type == "pointerUp")
                        {
                            Mouse.ButtonUp(ButtonMap[action.Button]);
                        }
                        else if (action.Type == "keyDown")
                        {
                            // Keys that have a Keys value are pressed or released directly. Others
                            // are sent as a Ranorex key-sequence token such as "{Name down}" or
                            // "{Name up}".
                            var key = KeysHelper.GetKey(action.Value);
                            if (key != Keys.None)
                            {
                                Keyboard.Down(key);
                            }
                            else
                            {
                                // handle some weird keys
                                Keyboard.Press("{" + action.Value + " down}");
                            }
                        }
                        else if (action.Type == "keyUp")
                        {
                            var key = KeysHelper.GetKey(action.Value);
                            if (key != Keys.None)
                            {
                                Keyboard.Up(key);
                            }
                            else
                            {
                                // handle some weird keys
                                Keyboard.Press("{" + action.Value + " up}");
                            }
                        }
                        else
                        {
                            throw new Exception("Unknown input type: " + action.Type);
                        }
                    }
                }
            });
        }

        public void ReleaseInputActions()
        {
            Sta.Call(() =>
            {
                // Only Ctrl, Alt (Menu) and Shift are released. Other keys or mouse buttons still
                // held from earlier actions stay down.
                Keyboard.Up(Keys.ControlKey);
                Keyboard.Up(Keys.Menu);
                Keyboard.Up(Keys.ShiftKey);
            });
        }

        public void OnSessionCreated()
        {
            Sta.Call(() =>
            {
                var app = session.Capabilities?.App;
                var args = session.Capabilities?.Args ?? "";
                // Nothing is started or configured when the capabilities give no app.
                if (app != null && app.Length > 0)
                {
                    var whitelist = session.Capabilities?.Whitelist ?? new string[0];
                    // start the application
                    StartApp(app, args);
                    // configure Ranorex using provided kwargs
                    var processNames = processes
                        .Where(p => !p.HasExited).Select(p => p.ProcessName)
                        .Concat(whitelist)
                        .ToArray();
                    RanorexEnv.Setup(RanorexEnv.DefaultActiveFlavors, processNames);
                }
            });
        }

        public void OnShutdown()
        {
            Sta.Call(() =>
            {
                ReleaseInputActions();

                // Each process is first closed through Ranorex. If that throws, it is killed and
                // given up to one second to exit. In every case its Process object is disposed.
                foreach (var process in processes)
                {
                    try
                    {
                        Host.Local.CloseApplication(process.Id);
                    }
                    catch (Exception)
                    {
                        // in case of issues closing application gracefully, kill it
                        try
                        {
                            process.Kill();
                            process.WaitForExit(1000);
                        }
                        catch
                        {
                            //ignore exceptions form killing, maybe was already dead
                        }
                    }
                    finally
                    {
                        process.Dispose();
                    }
                }

                try
                {
                    // Kills all processes with these names. An exception stops the rest of that
                    // loop and is swallowed, so shutdown continues.
                    foreach (var proc in System.Diagnostics.Process.GetProcessesByName("Ranorex.BitBridge64"))
                        proc.Kill();
                }
                catch
                {
                    // ignored
                }
                try
                {
                    foreach (var proc in System.Diagnostics.Process.GetProcessesByName("Ranorex.BitBridge32"))
                        proc.Kill();
                }
                catch
                {
                    // ignored
                }
            });
        }

        public JObject GetElementFromPoint(int x, int y)
        {
            return Sta.Call(() =>
            {
                // Whitelist filtering is switched off for the lookup, so elements of any process
                // under the point can be returned.
                using (GetWhitelistDisableContext())
                {
                    var element = Host.Local.Element.FindFromPoint(new Point(x, y));
                    // A point with no element, or one that hits only the host root, reports found
                    // false with a zero rectangle.
                    if (element == null || element.Role == Role.Host)
                    {
                        return new JObject
                        {
                            ["found"] = false, ["rect"] = new JArray { 0, 0, 0, 0 }
                        };
                    }
                    // Registering the element gives the caller an id it can pass to the other
                    // methods, such as GetElementPath.
                    var id = elementMap.Add(session.Id, element);
                    var rect = element.ScreenRectangle;

                    return new JObject
                    {
                        ["found"] = true,
                        ["elem"] = id,
                        ["role"] = element.PreferredCapability.DisplayName,
                        ["label"] = StringTools.BuildElementLabel(element, false),
                        ["rect"] = new JArray { rect.X, rect.Y, rect.Width, rect.Height }
                    };
                }
            });
        }

        public JObject GetElementPath(string elemId)
        {
            return Sta.Call(() =>
            {
                using (GetWhitelistDisableContext())
                {
                    // A null id resolves to null and gives an empty path. An unknown id throws
                    // NoSuchElement.
                    var element = ResolveElement(elemId);
                    return element != null
                        ? new JObject { ["path"] = element.GetPath(default(PathBuildMode)).ToString() }
                        : new JObject { ["path"] = string.Empty };
                }
            });
        }

        private Duration GetSessionTimeoutMs()
        {
            return Duration.FromMilliseconds(session.ImplicitTimeout);
        }

        /// <summary>
        /// Gets the current active form.
        /// </summary>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <returns>Form <see cref="Element"/> if there is an active form.</returns>
        private Element GetActiveForm(int timeout)
        {
            Element form;
            // Ranorex path for a top-level form whose active attribute is True, searched for up to
            // the given timeout.
            if (Host.Local.TryFindSingle("/form[@active='True']", timeout, out form))
            {
                return form;
            }

            return null;
        }

        private IList<WebDriverElement> Find(string fromElementId, WebDriverFindBy by, bool findSingle)
        {
            // A null fromElementId means no element was given, so the search starts from the
            // Ranorex root element.
            var fromElement = ResolveElement(fromElementId);
            // use screen as default
            fromElement = fromElement ?? ElementEngine.Instance.RootElement;
            // "xpath" and "rxpath" are both treated as RanoreXPath. Every other strategy ends in
            // InvalidSelector.
            if (by.Using == "xpath" || by.Using == "rxpath")
            {
                RxPath rxpath;
                var rxPathString = by.Value;
                try
                {
                    rxpath = RxPath.Parse(rxPathString);
                }
                catch (Exception)
                {
                    throw new WebDriverServerException(WebDriverError.InvalidSelector, "Selector value syntax is invalid.");
                }

                if (findSingle)
                {
                    Element element;
                    // Waits up to the implicit timeout for exactly one match, then throws
                    // NoSuchElement naming the selector and the timeout.
                    if (fromElement.TryFindSingle(rxpath, Duration.FromMilliseconds(session.ImplicitTimeout), out element))
                    {
                        var id = elementMap.Add(session.Id, element);
                        return new ElementCollection {new WebDriverElement(id, userAgentService.IsW3CStandard)};
                    }
                    else
                    {
                        throw new WebDriverServerException(WebDriverError.NoSuchElement,
                            $"Element with selector \'{rxpath}\' was not found (within {session.ImplicitTimeout}ms).",
                            session.Id);
                    }
                }
                else
                {
                    // Multiple matches never throw. An empty result is returned as an empty list,
                    // and each match is registered to get its own id.
                    return fromElement.Find(rxpath, Duration.FromMilliseconds(session.ImplicitTimeout))
                        .Select(e => new WebDriverElement(elementMap.Add(session.Id, e), userAgentService.IsW3CStandard)).ToList();
                }
            }

            throw new WebDriverServerException(WebDriverError.InvalidSelector,
                "Selector type " + by.Using + " is not supported.");
        }

        private Element ResolveElement(string elementId)
        {
            Element element = null;

            // A null id passes through as null, which Find and GetElementPath treat as "no
            // element". Only a non-null id missing from the map throws.
            if (elementId != null && !elementMap.TryGet(session.Id, elementId, out element))
            {
                throw new WebDriverServerException(WebDriverError.NoSuchElement,
                    "Element with id " + elementId + " does not exist.", session.Id);
            }

            return element;
        }

        private void TrackElement(Element element)
        {
            if (element != null)
            {
                // The parent is appended too, so the element that really holds focus, such as a
                // container, is also checked by GetActiveElement.
                seenElements.Append(element);
                seenElements.Append(element.Parent);
            }
        }

        private static string GetContentAttributeName(Element element)
        {
            // Uses the preferred capability's content attribute first, then the first other
            // capability that names one. The result is null when none does.
            var name = element.PreferredCapability.ContentAttributeName;
            if (name == null)
            {
                // find any other capability with content attribute name
                name = element.Capabilities.Select(c => c.ContentAttributeName).FirstOrDefault(n => n != null);
            }
            return name;
        }

        private static void EnsureNotEmptyOrNull(string elementId)
        {
            if (string.IsNullOrWhiteSpace(elementId))
            {
                // Whitespace-only ids are rejected too, and the error is always an
                // ArgumentNullException.
                throw new ArgumentNullException(nameof(elementId), "Element Id must not be null or empty");
            }
        }

        private static IDisposable GetWhitelistDisableContext()
        {            
            // Creates the named Ranorex.Core type through reflection, allowing a non-public
            // constructor, and returns it as IDisposable. The callers' using blocks keep the
            // filter change limited to their own lookup.
            return Activator.CreateInstance(Type.GetType("Ranorex.Core.ProcessHandling.DisableWhitelistFilteringThreadContext, Ranorex.Core"), true) as IDisposable;
        }
    }
}
