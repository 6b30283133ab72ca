/*
 * Defines what every IWebDriver call returns: a JSON Wire Protocol status code, the session id and
 * a JSON value. ValueAs reads that value as a typed object, and ThrowOnError turns a failing
 * status into an exception.
 */
using Newtonsoft.Json.Linq;

namespace RanorexDriver.Model
{
	/// <summary>
	/// The numbers are the status codes sent on the wire and are not consecutive, so no member's
	/// value may change; Success is 0.
	/// </summary>
	public enum JsonWireProtocolEnum
	{
		Success = 0,
		NoSuchDriver = 6,
		NoSuchElement = 7,
		NoSuchFrame = 8,
		UnknownCommand = 9,
		StaleElementReference = 10,
		ElementNotVisible = 11,
		InvalidElementState = 12,
		UnknownError = 13,
		ElementIsNotSelectable = 15,
		JavaScriptError = 17,
		XPathLookupError = 19,
		Timeout = 21,
		NoSuchWindow = 23,
		InvalidCookieDomain = 24,
		UnableToSetCookie = 25,
		UnexpectedAlertOpen = 26,
		NoAlertOpenError = 27,
		ScriptTimeout = 28,
		InvalidElementCoordinates = 29,
		IMENotAvailable = 30,
		IMEEngineActivationFailed = 31,
		InvalidSelector = 32,
		SessionNotCreatedException = 33,

		MoveTargetOutOfBounds = 34,

		ElementNotInteractable = 60,
		UnableToCaptureScreen = 63,
		ElementClickIntercepted = 64
	}

	public interface IWebDriverResponse
	{
		JsonWireProtocolEnum Status { get; set; }
		string SessionId { get; set; }
		JToken Value { get; set; }
		T ValueAs<T>();
		void ThrowOnError();
	}
}
