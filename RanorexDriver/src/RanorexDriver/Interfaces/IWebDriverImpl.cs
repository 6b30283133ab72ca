/*
 * Declares the operations that do the browser work behind one driver session, returning plain
 * strings, booleans, System.Drawing rectangles and bitmaps rather than protocol responses. None of
 * the methods takes a session id, so each instance serves the WebDriverSession it was built for by
 * IWebDriverImplFactory.Create.
 */
using System.Collections.Generic;
using System.Drawing;
using Newtonsoft.Json.Linq;
using RanorexDriver.Model;

namespace RanorexDriver.Interfaces
{
	public interface IWebDriverImpl
	{
		void OnSessionCreated();
		void OnShutdown();
		string GetTitle();
		string GetUrl();
		void SetUrl(string url);
		Bitmap GetScreenshot();
		void CloseWindow();
		Rectangle GetWindowRect();
		void SetWindowRect(Rectangle rectangle);
		void MinimizeWindow();
		void MaximizeWindow();
		WebDriverElement GetActiveElement();
		/// <summary>
		/// fromElementId is the element to search under, so one method covers both FindElement
		/// routes in IWebDriver, with and without an element id.
		/// </summary>
		WebDriverElement FindElement(string fromElementId, WebDriverFindBy by);
		IList<WebDriverElement> FindElements(string fromElementId, WebDriverFindBy by);
		bool IsElementSelected(string elementId);
		string GetElementProperty(string elementId, string name);
		string GetElementAttribute(string elementId, string name);
		string GetElementName(string elementId);
		string GetElementText(string elementId);
		Rectangle GetElementRect(string elementId);
		Bitmap GetElementScreenshot(string elementId);
		bool GetElementEnabled(string elementId);
		bool GetElementIsDisplayed(string elementId);
		void ClickElement(string elementId);
		void ClearElement(string elementId);
		/// <summary>
		/// Receives plain text, whereas the IWebDriver route receives a WebDriverSendKeys body.
		/// </summary>
		void SendKeysToElement(string elementId, string text);
		void PerformInputActions(WebDriverInputAction[] actions);
		void ReleaseInputActions();
		JObject GetElementFromPoint(int x, int y);
		JObject GetElementPath(string elemId);
	}
}
