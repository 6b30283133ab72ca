/*
 * Carries a WebDriverError code and a session id along with the message, so that Wd.Try and
 * Wd.TryWithSession can convert a thrown instance into an error response through ToResponse.
 */
using RanorexDriver.Model;
using System;
using System.Runtime.Serialization;

namespace RanorexDriver.Server
{
	[Serializable]
	class WebDriverServerException : Exception
	{
		public WebDriverError DriverError { get; private set; }

		public string SessionId { get; private set; }

		/// <summary>
		/// Constructors without an error code leave DriverError at its enum default and SessionId
		/// null.
		/// </summary>
		public WebDriverServerException() { }

		public WebDriverServerException(string message) : base(message) { }

		public WebDriverServerException(WebDriverError error, string message, string sessionId = "")
			: base(message)
		{
			this.DriverError = error;
			this.SessionId = sessionId;
		}

		public WebDriverServerException(string message, Exception innerException) : base(message, innerException) { }

		protected WebDriverServerException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public IWebDriverResponse ToResponse()
		{
			return WebDriverResponse.Error(SessionId, DriverError, Message, StackTrace);
		}
	}
}
