/*
 * Maps each WebDriver command onto the session's IWebDriverImpl and turns the result into an
 * IWebDriverResponse. Commands without a session go through Wd.Try, and per-session ones through
 * Wd.TryWithSession, which resolves the session id (a null id means the default session). A plain
 * return value is wrapped as a Success response carrying that value, and a returned
 * IWebDriverResponse is passed through unchanged. A WebDriverServerException thrown inside a
 * lambda becomes its own error response, any other exception becomes an UnknownError response, and
 * a lambda returning null yields Success with a null value. The methods in the Extra region skip
 * this wrapping and act on the default session directly.
 */
using Ranorex;
using Ranorex.SharedWeb.ObroNix;
using RanorexDriver.Interfaces;
using RanorexDriver.Model;
using RanorexDriver.Utils;
using System;

namespace RanorexDriver.Server
{
	public class WebDriverController : IWebDriver, IRxWebDriver
	{
		public IWebDriverResponse GetStatus()
		{
			return Wd.Try(() =>
			{
				var sessionManager = ServiceContainer.Get<ISessionManager>();
				// Ready mirrors CanCreateSession, so it turns false once the session manager holds
				// its maximum number of sessions.
				return new StatusResponseValue { Ready = sessionManager.CanCreateSession };
			});
		}

		public IWebDriverResponse GetSession(string sid)
		{
			return Wd.Try(() =>
			{
				var sessionManager = ServiceContainer.Get<ISessionManager>();
				if (sessionManager.TryGet(sid, out var session))
				{
					return WebDriverResponse.GetResponse(JsonWireProtocolEnum.Success, session.Id, new SessionResponseValue(session));
				}

				// A null or unknown id lands here, and Wd.Try turns the thrown exception into an
				// InvalidSessionId error response.
				throw new WebDriverServerException(WebDriverError.InvalidSessionId, "Requested session does not exist");
			});
		}

		public IWebDriverResponse CreateSession(SessionCreateRequest newSession)
		{
			// Capabilities are parsed before Wd.Try runs, so only failures inside the lambda
			// become error responses. If the parsed value is null, CreateNew rejects it with
			// SessionNotCreated.
			var capabilities = CapabilitiesParser.TryGetCapabilities(newSession);
			return Wd.Try(() =>
			{
				var sessionManager = ServiceContainer.Get<ISessionManager>();
				var session = sessionManager.CreateNew(capabilities);
				return WebDriverResponse.GetResponse(JsonWireProtocolEnum.Success, session.Id, new SessionResponseValue(session));
			});
		}

		public IWebDriverResponse DeleteSession(string sid)
		{
			return Wd.Try(() =>
			{
				var sessionManager = ServiceContainer.Get<ISessionManager>();
				if (sessionManager.TryGet(sid, out var session))
				{
					// The implementation is shut down before the session is removed. Remove alone
					// only drops the dictionary entry.
					session.Impl.OnShutdown();
					sessionManager.Remove(session);
					return WebDriverResponse.GetResponse(JsonWireProtocolEnum.Success, sid, null);
				}
				else
				{
					throw new WebDriverServerException(WebDriverError.InvalidSessionId, "Requested session does not exist");
				}
			});
		}

		public IWebDriverResponse GetTimeouts(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				// Only the implicit timeout is stored per session, and page-load and script
				// timeouts are always reported as 0.
				return new WebDriverTimeouts
				{
					Implicit = s.ImplicitTimeout,
					PageLoad = 0,
					Script = 0
				};
			}, sid);
		}

		public IWebDriverResponse SetTimeouts(string sid, WebDriverTimeouts timeouts)
		{
			return Wd.TryWithSession((s) =>
			{
				if (timeouts.Implicit.HasValue)
				{
					// Negative values are clamped, so an implicit timeout of -500 is stored as 0.
					// When Implicit is absent, the stored value is left unchanged.
					s.ImplicitTimeout = Math.Max(0, timeouts.Implicit.Value);
				}
				return null;
			}, sid);
		}

		public IWebDriverResponse ImplicitWait(string sid, WebDriverTimeouts timeouts)
		{
			// Shares the setter, so only the Implicit field of the payload has any effect.
			return this.SetTimeouts(sid, timeouts);
		}

		public IWebDriverResponse GetUrl(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				return new WebDriverUrl()
				{
					Url = s.Impl.GetUrl()
				};
			}, sid);
		}

		public IWebDriverResponse SetUrl(string sid, Newtonsoft.Json.Linq.JToken urlParam)
		{
			// The url may arrive as an object with a "url" property or as a bare token whose
			// string form is used. A null token leaves the empty string.
			string url = "";

			if (urlParam is Newtonsoft.Json.Linq.JObject)
			{
				url = urlParam.Value<string>("url");
			}
			else if (urlParam != null)
			{
				url = urlParam.ToString();
			}

			return Wd.TryWithSession((s) =>
			{
				s.Impl.SetUrl(url);
				return null;
			}, sid);
		}

		public IWebDriverResponse GetTitle(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				return s.Impl.GetTitle();
			}, sid);
		}

		public IWebDriverResponse GetCurrentWindowHandle(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				// Only one window is exposed, so handles are the fixed "root-window" string and
				// switching windows changes nothing.
				return "root-window";
			}, sid);
		}

		public IWebDriverResponse GetWindowHandles(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				return new string[] { "root-window" };
			}, sid);
		}

		public IWebDriverResponse CloseWindow(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				s.Impl.CloseWindow();
				return null;
			}, sid);
		}

		public IWebDriverResponse SwitchToWindow(string sid, string windowId)
		{
			return Wd.TryWithSession((s) =>
			{
				/*
				 * WDServer currently does not support multiple windows.
				 */
				return null;
			}, sid);
		}

		public IWebDriverResponse MaximizeWindow(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				s.Impl.MaximizeWindow();
				return null;
			}, sid);
		}

		public IWebDriverResponse MinimizeWindow(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				s.Impl.MinimizeWindow();
				return null;
			}, sid);
		}

		public IWebDriverResponse GetWindowRect(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				var rect = s.Impl.GetWindowRect();
				return new WebDriverWindowRect
				{
					X = rect.X,
					Y = rect.Y,
					Width = rect.Width,
					Height = rect.Height
				};
			}, sid);
		}

		public IWebDriverResponse SetWindowRect(string sid, WebDriverWindowRect rect)
		{
			return Wd.TryWithSession((s) =>
			{
				// ToRectangle receives the window's current bounds along with the requested
				// values.
				s.Impl.SetWindowRect(rect.ToRectangle(s.Impl.GetWindowRect()));
				return null;
			}, sid);
		}

		public IWebDriverResponse GetActiveElement(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				return s.Impl.GetActiveElement();
			}, sid);
		}

		public IWebDriverResponse FindElement(string sid, WebDriverFindBy by)
		{
			return Wd.TryWithSession((s) =>
			{
				// Passes null as the element id, unlike the overloads below that take one from the
				// route.
				return s.Impl.FindElement(null, by);
			}, sid);
		}

		public IWebDriverResponse FindElements(string sid, WebDriverFindBy by)
		{
			return Wd.TryWithSession((s) =>
			{
				return s.Impl.FindElements(null, by);
			}, sid);
		}

		public IWebDriverResponse FindElement(string sid, string elementId, WebDriverFindBy by)
		{
			return Wd.TryWithSession((s) =>
			{
				// When the route supplied no element id, the id that
				// UserAgentService.SetElementIdFromURI captured from a path of the form
				// /session/{id}/element/{id}/elements is used instead. That method must have run
				// for this request, and it stores an empty string when the path did not match.
				if(elementId == null)
				{
					UserAgentService uaService = ServiceContainer.Get<UserAgentService>();
					elementId = uaService.ElementId;
				}
				return s.Impl.FindElement(elementId, by);
			}, sid);
		}

		public IWebDriverResponse FindElements(string sid, string elementId, WebDriverFindBy by)
		{
			return Wd.TryWithSession((s) =>
			{
				if (elementId == null)
				{
					// Same fallback to the id taken from the request path as in FindElement above.
					UserAgentService uaService = ServiceContainer.Get<UserAgentService>();
					elementId = uaService.ElementId;
				}
				return s.Impl.FindElements(elementId, by);
			}, sid);
		}

		public IWebDriverResponse IsElementSelected(string sid, string elementId)
		{
			return Wd.TryWithSession((s) =>
			{
				return s.Impl.IsElementSelected(elementId);
			}, sid);
		}

		public IWebDriverResponse GetElementAttribute(string sid, string elementId, string name)
		{
			return Wd.TryWithSession((s) =>
			{
				return s.Impl.GetElementAttribute(elementId, name);
			}, sid);
		}

		public IWebDriverResponse GetElementProperty(string sid, string elementId, string name)
		{
			return Wd.TryWithSession((s) =>
			{
				return s.Impl.GetElementProperty(elementId, name);
			}, sid);
		}

		public IWebDriverResponse GetElementCssProperty(string sid, string elementId, string name)
		{
			return Wd.TryWithSession((s) =>
			{
				// Always answers an empty string, whatever element or property is asked for.
				return String.Empty;
			}, sid);
		}

		public IWebDriverResponse GetElementText(string sid, string elementId)
		{
			return Wd.TryWithSession((s) =>
			{
				return s.Impl.GetElementText(elementId);
			}, sid);
		}

		public IWebDriverResponse GetElementName(string sid, string elementId)
		{
			return Wd.TryWithSession((s) =>
			{
				return s.Impl.GetElementName(elementId);
			}, sid);
		}

		public IWebDriverResponse GetElementRect(string sid, string elementId)
		{
			return Wd.TryWithSession((s) =>
			{
				var rect = s.Impl.GetElementRect(elementId);
				// Element bounds reuse the window-rect model, copying X, Y, Width and Height.
				return new WebDriverWindowRect
				{
					X = rect.X,
					Y = rect.Y,
					Width = rect.Width,
					Height = rect.Height
				};
			}, sid);
		}

		public IWebDriverResponse GetElementEnabled(string sid, string elementId)
		{
			return Wd.TryWithSession((s) =>
			{
				return s.Impl.GetElementEnabled(elementId);
			}, sid);
		}

		public IWebDriverResponse GetElementScreenshot(string sid, string elementId)
		{
			return Wd.TryWithSession((s) =>
			{
				var bitmap = s.Impl.GetElementScreenshot(elementId);

				var ms = new System.IO.MemoryStream();
				// The bitmap is encoded as PNG in memory and returned as a Base64 string, which
				// Wd.TryWithSession wraps as the response value.
				bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

				return Convert.ToBase64String(ms.ToArray());
			}, sid);
		}

		public IWebDriverResponse ClickElement(string sid, string elementId)
		{
			return Wd.TryWithSession((s) =>
			{
				s.Impl.ClickElement(elementId);
				return null;
			}, sid);
		}

		public IWebDriverResponse ClearElement(string sid, string elementId)
		{
			return Wd.TryWithSession((s) =>
			{
				s.Impl.ClearElement(elementId);
				return null;
			}, sid);
		}

		public IWebDriverResponse SendKeysToElement(string sid, string elementId, WebDriverSendKeys sendKeys)
		{
			return Wd.TryWithSession((s) =>
			{
				// Text takes precedence. Only when it is null are the Value entries concatenated
				// without a separator, so ["a", "b", "c"] becomes "abc". If both are null, null is
				// passed on.
				if (sendKeys.Text == null && sendKeys.Value != null)
				{
					sendKeys.Text = string.Join("", sendKeys.Value);
				}

				s.Impl.SendKeysToElement(elementId, sendKeys.Text);
				return null;
			}, sid);
		}

		public IWebDriverResponse GetPageSource(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				// Page source is always reported as an empty string.
				return string.Empty;
			}, sid);
		}

		public IWebDriverResponse ExecuteScript(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				throw new WebDriverServerException(WebDriverError.UnsupportedOperation, "Scripting is not supported.", sid);
			}, sid);
		}

		public IWebDriverResponse ExecuteScriptSync(string sid, string script, object[] args)
		{
			return Wd.TryWithSession((s) =>
			{
				var scriptUtil = new ExecuteScriptUtil();
				// The element id and the argument are both pulled from args before the script text
				// is checked.
				var elementId = scriptUtil.GetElementId(args);
				var argument = scriptUtil.GetArgument(args);

				// Only scripts recognised as attribute lookups with a non-null argument are
				// served, by delegating to GetElementAttribute. Its IWebDriverResponse passes
				// through the outer TryWithSession unchanged, and every other script fails with
				// UnsupportedOperation.
				if (scriptUtil.IsKnownGetAttributeScript(script) && argument != null)
				{
					return GetElementAttribute(sid, elementId, argument);
				}
				else
				{
					throw new WebDriverServerException(WebDriverError.UnsupportedOperation, "Scripting is not supported.", sid);
				}
			}, sid);
		}

		public IWebDriverResponse ExecuteScriptAsync(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				throw new WebDriverServerException(WebDriverError.UnsupportedOperation, "Scripting is not supported.", sid);
			}, sid);
		}

		public IWebDriverResponse PerformInputActions(string sid, WebDriverInputAction[] actions)
		{
			return Wd.TryWithSession((s) =>
			{
				s.Impl.PerformInputActions(actions);
				return null;
			}, sid);
		}

		public IWebDriverResponse ReleaseInputActions(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				s.Impl.ReleaseInputActions();
				return null;
			}, sid);
		}

		/// <summary>
		/// Alert commands do nothing and return a Success response with a null value.
		/// </summary>
		public IWebDriverResponse DismissAlert(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				return null;
			}, sid);
		}

		public IWebDriverResponse AcceptAlert(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				return null;
			}, sid);
		}

		public IWebDriverResponse GetAlertText(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				return null;
			}, sid);
		}

		public IWebDriverResponse GetScreenshot(string sid)
		{
			return Wd.TryWithSession((s) =>
			{
				var bitmap = s.Impl.GetScreenshot();

				var ms = new System.IO.MemoryStream();
				bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

				return Convert.ToBase64String(ms.ToArray());
			}, sid);
		}

		#region Extra (WDServerAgent)

		/// <summary>
		/// Unlike the command above, this returns raw PNG bytes rather than Base64, and exceptions
		/// are not converted into responses.
		/// </summary>
		public byte[] GetScreenshot()
		{
			var impl = GetImplOrThrow();

			var bitmap = impl.GetScreenshot();
			var ms = new System.IO.MemoryStream();
			bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
			return ms.ToArray();
		}

		public Newtonsoft.Json.Linq.JObject GetFromPoint(int x, int y)
		{
			var impl = GetImplOrThrow();
			return impl.GetElementFromPoint(x, y);
		}

		public Newtonsoft.Json.Linq.JObject BuildElementPath(string elemId)
		{
			var impl = GetImplOrThrow();
			return impl.GetElementPath(elemId);
		}

		/// <summary>
		/// When there is no default session, one is created with BrowserName "Ranorex", the name
		/// CreateNew requires, and its implementation is returned.
		/// </summary>
		private static IWebDriverImpl GetImplOrThrow()
		{
			var impl = Wd.GetCurrentSessionImpl();
			if (impl == null)
			{
				return ServiceContainer.Get<ISessionManager>().CreateNew(new SessionCapabilities { BrowserName = "Ranorex" }).Impl;
			}

			return impl;
		}

		#endregion Extra (WDServerAgent)
	}
}
