using Newtonsoft.Json.Linq;
using RanorexDriver.Model;
using Ranorex.SharedWeb.ObroNix.Web.WebApi;

namespace RanorexDriver.Interfaces
{
	/// <summary>
	/// Each method maps one route of the remote-control HTTP API; ":name" segments in the attribute
	/// templates bind to the method parameter of the same name, so renaming a parameter or a
	/// segment breaks that binding. Every call answers with an IWebDriverResponse whose Status
	/// carries a JsonWireProtocolEnum code rather than throwing to the client.
	/// </summary>
	public interface IWebDriver
	{
		/// <summary>
		/// Retrieve Ranorex Driver status 
		/// <para/>Operation: GET
		/// <para/> URI template: /status
		/// </summary>		
		[ApiGet("status")] IWebDriverResponse GetStatus();

		/// <summary>
		/// Retrieve session information 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}
		/// </summary>
		[ApiGet("session/:sid")] IWebDriverResponse GetSession(string sid);

		/// <summary>
		/// Create session 
		/// <para/>Operation: POST
		/// <para/> URI template: /session
		/// </summary>
		[ApiPost("session")] IWebDriverResponse CreateSession(SessionCreateRequest newSession);

		/// <summary>
		/// Delete session 
		/// <para/>Operation: DELETE
		/// <para/> URI template: /session/{sid}
		/// </summary>
		[ApiDelete("session/:sid")] IWebDriverResponse DeleteSession(string sid);

		/// <summary>
		/// Retrieve timeouts 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/timeouts
		/// </summary>
		[ApiGet("session/:sid/timeouts")] IWebDriverResponse GetTimeouts(string sid);

		/// <summary>
		/// Set timeouts 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/timeouts
		/// </summary>
		[ApiPost("session/:sid/timeouts")] IWebDriverResponse SetTimeouts(string sid, WebDriverTimeouts timeouts);

		/// <summary>
		/// Implicit mouse/keyboard wait 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/timeouts/implicit_wait
		/// </summary>
		[ApiPost("session/:sid/timeouts/implicit_wait")] IWebDriverResponse ImplicitWait(string sid, WebDriverTimeouts timeouts);


		/// <summary>
		/// Retrieve current URL 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/url
		/// </summary>
		[ApiGet("session/:sid/url")] IWebDriverResponse GetUrl(string sid);

		/// <summary>
		/// Set URL 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/url
		/// </summary>
		[ApiPost("session/:sid/url")] IWebDriverResponse SetUrl(string sid, JToken url);

		/// <summary>
		/// Retrieve window title 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/title
		/// </summary>
		[ApiGet("session/:sid/title")] IWebDriverResponse GetTitle(string sid);

		/// <summary>
		/// Retrieve current window handle 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/window
		/// </summary>
		[ApiGet("session/:sid/window")] IWebDriverResponse GetCurrentWindowHandle(string sid);

		/// <summary>
		/// Retrieve window handles 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/window/handles
		/// </summary>
		[ApiGet("session/:sid/window/handles")] IWebDriverResponse GetWindowHandles(string sid);

		/// <summary>
		/// Close window 
		/// <para/>Operation: DELETE
		/// <para/> URI template: /session/{sid}/window
		/// </summary>
		[ApiDelete("session/:sid/window")] IWebDriverResponse CloseWindow(string sid);

		/// <summary>
		/// Switch to window
		/// <para/>Operation: POST 
		/// <para/>URI template: /session/:sid/window 
		/// </summary>
		[ApiPost("session/:sid/window")] IWebDriverResponse SwitchToWindow(string sid, string windowId);

		/// <summary>
		/// Maximize window
		/// <para/>Operation: POST 
		/// <para/>URI template: /session/:sid/window/maximize 
		/// </summary>
		[ApiPost("session/:sid/window/maximize")] IWebDriverResponse MaximizeWindow(string sid);

		/// <summary>
		/// Minimize window
		/// <para/>Operation: POST 
		/// <para/>URI template: /session/:sid/window/minimize 
		/// </summary>
		[ApiPost("session/:sid/window/minimize")] IWebDriverResponse MinimizeWindow(string sid);

		/// <summary>
		/// Get window position
		/// <para/>Operation: GET 
		/// <para/>URI template: /session/:sid/window/rect 
		/// </summary>
		[ApiGet("session/:sid/window/rect")] IWebDriverResponse GetWindowRect(string sid);

		/// <summary>
		/// Set window position
		/// <para/>Operation: POST 
		/// <para/>URI template: /session/:sid/window/rect 
		/// </summary>
		[ApiPost("session/:sid/window/rect")] IWebDriverResponse SetWindowRect(string sid, WebDriverWindowRect rect);

		/// <summary>
		/// Retrieve active element 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/active
		/// </summary>
		[ApiGet("session/:sid/element/active")] IWebDriverResponse GetActiveElement(string sid);

		/// <summary>
		/// Find element 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/element
		/// </summary>
		[ApiPost("session/:sid/element")] IWebDriverResponse FindElement(string sid, WebDriverFindBy by);

		/// <summary>
		/// Find elements 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/elements
		/// </summary>
		[ApiPost("session/:sid/elements")] IWebDriverResponse FindElements(string sid, WebDriverFindBy by);

		/// <summary>
		/// Find element from element 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/element/{elementId}/element
		/// </summary>
		[ApiPost("session/:sid/element/:elementId/element")] IWebDriverResponse FindElement(string sid, string elementId, WebDriverFindBy by);

		/// <summary>
		/// Find elements 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/element/{elementId}/elements
		/// </summary>
		[ApiPost("session/:sid/element/:elementId/elements")] IWebDriverResponse FindElements(string sid, string elementId, WebDriverFindBy by);

		/// <summary>
		/// Is element selected 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/{elementId}/selected
		/// </summary>
		[ApiGet("session/:sid/element/:elementId/selected")] IWebDriverResponse IsElementSelected(string sid, string elementId);

		/// <summary>
		/// Retrieve element attribute
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/{elementId}/attribute/{name}
		/// </summary>
		[ApiGet("session/:sid/element/:elementId/attribute/:name")] IWebDriverResponse GetElementAttribute(string sid, string elementId, string name);

		/// <summary>
		/// Retrieve element property
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/{elementId}/property/{name}
		/// </summary>
		[ApiGet("session/:sid/element/:elementId/property/:name")] IWebDriverResponse GetElementProperty(string sid, string elementId, string name);

		/// <summary>
		/// Retrieve element CSS property 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/{elementId}/css/{name}
		/// </summary>
		[ApiGet("session/:sid/element/:elementId/css/:name")] IWebDriverResponse GetElementCssProperty(string sid, string elementId, string name);

		/// <summary>
		/// Retrieve element text 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/{elementId}/text
		/// </summary>
		[ApiGet("session/:sid/element/:elementId/text")] IWebDriverResponse GetElementText(string sid, string elementId);

		/// <summary>
		/// Retrieve element name 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/{elementId}/name
		/// </summary>
		[ApiGet("session/:sid/element/:elementId/name")] IWebDriverResponse GetElementName(string sid, string elementId);

		/// <summary>
		/// Retrieve element position 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/{elementId}/rect
		/// </summary>
		[ApiGet("session/:sid/element/:elementId/rect")] IWebDriverResponse GetElementRect(string sid, string elementId);

		/// <summary>
		/// Get element enabled
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/{elementId}/enabled
		/// </summary>
		[ApiGet("session/:sid/element/:elementId/enabled")] IWebDriverResponse GetElementEnabled(string sid, string elementId);

		/// <summary>
		/// Get element screenshot
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/element/{elementId}/screenshot
		/// </summary>
		[ApiGet("session/:sid/element/:elementId/screenshot")] IWebDriverResponse GetElementScreenshot(string sid, string elementId);

		/// <summary>
		/// Click element 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/element/{elementId}/click
		/// </summary>
		[ApiPost("session/:sid/element/:elementId/click")] IWebDriverResponse ClickElement(string sid, string elementId);

		/// <summary>
		/// Clear element 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/element/{elementId}/clear
		/// </summary>
		[ApiPost("session/:sid/element/:elementId/clear")] IWebDriverResponse ClearElement(string sid, string elementId);

		/// <summary>
		/// Send keys to element 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/element/{elementId}/value
		/// </summary>
		[ApiPost("session/:sid/element/:elementId/value")] IWebDriverResponse SendKeysToElement(string sid, string elementId, WebDriverSendKeys sendKeys);
		
		/// <summary>
		/// Retrieve current page source
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/source
		/// </summary>
		[ApiGet("session/:sid/source")] IWebDriverResponse GetPageSource(string sid);
		
/// <summary>
		/// Execute script
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/execute
		/// </summary>
		[ApiPost("session/:sid/execute")] IWebDriverResponse ExecuteScript(string sid);		
		
/// <summary>
		/// Execute script
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/execute/sync
		/// </summary>
		[ApiPost("session/:sid/execute/sync")] IWebDriverResponse ExecuteScriptSync(string sid, string script, object[] args);
		
/// <summary>
		/// Execute async script
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/execute/async
		/// </summary>
		[ApiPost("session/:sid/execute/async")] IWebDriverResponse ExecuteScriptAsync(string sid);

		/// <summary>
		/// Perform input actions 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/actions
		/// </summary>
		[ApiPost("session/:sid/actions")] IWebDriverResponse PerformInputActions(string sid, WebDriverInputAction[] actions);

		/// <summary>
		/// Release input actions 
		/// <para/>Operation: DELETE
		/// <para/> URI template: /session/{sid}/actions
		/// </summary>
		[ApiDelete("session/:sid/actions")] IWebDriverResponse ReleaseInputActions(string sid);

		/// <summary>
		/// Dismiss alert 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/alert/dismiss
		/// </summary>
		[ApiPost("session/:sid/alert/dismiss")] IWebDriverResponse DismissAlert(string sid);

		/// <summary>
		/// Accept alert 
		/// <para/>Operation: POST
		/// <para/> URI template: /session/{sid}/alert/accept
		/// </summary>
		[ApiPost("session/:sid/alert/accept")] IWebDriverResponse AcceptAlert(string sid);

		/// <summary>
		/// Retrieve alert text 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/alert/text
		/// </summary>
		[ApiGet("session/:sid/alert/text")] IWebDriverResponse GetAlertText(string sid);
		
/// <summary>
		/// Take screenshot 
		/// <para/>Operation: GET
		/// <para/> URI template: /session/{sid}/screenshot
		/// </summary>
		[ApiGet("session/:sid/screenshot")] IWebDriverResponse GetScreenshot(string sid);
	}

}
