/*
 * Fixed catalog of WebDriver errors, each pairing a legacy JSON Wire status code, the W3C error
 * text and the HTTP status to return. The constructor is private, so the static entries are the
 * only instances. WebDriverResponse.Error writes Text into the body, applies HttpStatus to the
 * response and uses Status for legacy clients.
 */
using Ranorex.SharedWeb.ObroNix.Http;

namespace RanorexDriver.Model
{
    public class WebDriverError
    {
        /// <summary>
        /// Legacy numeric code. Several entries share one, so legacy clients can tell those entries
        /// apart only by Text.
        /// </summary>
        public JsonWireProtocolEnum Status { get; private set; }
        /// <summary>
        /// W3C error code string written into the error field of the response body.
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// HTTP status that WebDriverResponse.Error forces onto the current response.
        /// </summary>
        public HttpStatus HttpStatus { get; private set; }


        private WebDriverError(JsonWireProtocolEnum status, string text, HttpStatus httpStatus)
        {
            Status = status;
            Text = text;
            HttpStatus = httpStatus;
        }

        #region W3C predefined error codes
        //https://www.w3.org/TR/webdriver1/#errors

        public static readonly WebDriverError ElementClickIntercepted = new WebDriverError(JsonWireProtocolEnum.ElementClickIntercepted, "element click intercepted", HttpStatus.BadRequest);
        public static readonly WebDriverError ElementNotInteractable = new WebDriverError(JsonWireProtocolEnum.ElementNotInteractable, "element not interactable", HttpStatus.BadRequest);
        public static readonly WebDriverError InvalidArgument = new WebDriverError(JsonWireProtocolEnum.InvalidSelector, "invalid argument", HttpStatus.BadRequest);
        public static readonly WebDriverError InvalidElementState = new WebDriverError(JsonWireProtocolEnum.InvalidElementState, "invalid element state", HttpStatus.BadRequest);
        public static readonly WebDriverError InvalidSelector = new WebDriverError(JsonWireProtocolEnum.InvalidSelector, "invalid selector", HttpStatus.BadRequest);
        /// <summary>
        /// Maps to the legacy NoSuchDriver code and answers with 404.
        /// </summary>
        public static readonly WebDriverError InvalidSessionId = new WebDriverError(JsonWireProtocolEnum.NoSuchDriver, "invalid session id", HttpStatus.NotFound);
        public static readonly WebDriverError MoveTargetOutOfBounds = new WebDriverError(JsonWireProtocolEnum.MoveTargetOutOfBounds, "move target out of bounds", HttpStatus.InternalServerError);
        public static readonly WebDriverError NoSuchAlert = new WebDriverError(JsonWireProtocolEnum.NoAlertOpenError, "no such alert", HttpStatus.NotFound);
        /// <summary>
        /// Answers with 404, as do no such window, no such alert and stale element reference.
        /// </summary>
        public static readonly WebDriverError NoSuchElement = new WebDriverError(JsonWireProtocolEnum.NoSuchElement, "no such element", HttpStatus.NotFound);
        public static readonly WebDriverError NoSuchWindow = new WebDriverError(JsonWireProtocolEnum.NoSuchWindow, "no such window", HttpStatus.NotFound);
        public static readonly WebDriverError SessionNotCreated = new WebDriverError(JsonWireProtocolEnum.SessionNotCreatedException, "session not created", HttpStatus.InternalServerError);
        public static readonly WebDriverError StaleElementReference = new WebDriverError(JsonWireProtocolEnum.StaleElementReference, "stale element reference", HttpStatus.NotFound);
        /// <summary>
        /// The only entry that answers with HTTP 408.
        /// </summary>
        public static readonly WebDriverError Timeout = new WebDriverError(JsonWireProtocolEnum.Timeout, "timeout", HttpStatus.RequestTimeout);
        public static readonly WebDriverError UnableToCaptureScreen = new WebDriverError(JsonWireProtocolEnum.UnableToCaptureScreen, "unable to capture screen", HttpStatus.InternalServerError);
        public static readonly WebDriverError UnexpectedAlertOpen = new WebDriverError(JsonWireProtocolEnum.UnexpectedAlertOpen, "unexpected alert open", HttpStatus.InternalServerError);
        /// <summary>
        /// Shares its code with UnknownMethod below; the two differ in text and in HTTP status, 404
        /// here and 405 there.
        /// </summary>
        public static readonly WebDriverError UnknownCommand = new WebDriverError(JsonWireProtocolEnum.UnknownCommand, "unknown command", HttpStatus.NotFound);
        public static readonly WebDriverError UnknownError = new WebDriverError(JsonWireProtocolEnum.UnknownError, "unknown error", HttpStatus.InternalServerError);
        public static readonly WebDriverError UnknownMethod = new WebDriverError(JsonWireProtocolEnum.UnknownCommand, "unknown method", HttpStatus.MethodNotAllowed);
        /// <summary>
        /// Uses the same code and HTTP 500 as UnknownError, so only the text sets it apart.
        /// </summary>
        public static readonly WebDriverError UnsupportedOperation = new WebDriverError(JsonWireProtocolEnum.UnknownError, "unsupported operation", HttpStatus.InternalServerError);
        #endregion W3C predefined error codes
    }
}
