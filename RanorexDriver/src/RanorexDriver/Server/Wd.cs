using Ranorex.SharedWeb.ObroNix;
using RanorexDriver.Interfaces;
using RanorexDriver.Model;
using System;

namespace RanorexDriver.Server
{
	/// <summary>
	/// Provides a way to deal easier with errors and server actions.
	/// </summary>
	public static class Wd
	{
		/// <summary>
		/// Executes given lambda without a session.
		/// </summary>
		/// <param name="func">Lambda</param>
		/// <returns>Response</returns>
		public static IWebDriverResponse Try(Func<object> func)
		{
			try
			{
				// A lambda may build its own response; any other value, including null, is wrapped
				// as a success.
				var result = func();

				if (result is IWebDriverResponse)
				{
					return result as IWebDriverResponse;
				}
				else
				{
					return WebDriverResponse.GetResponse(JsonWireProtocolEnum.Success, "", result);
				}
			}
			catch (WebDriverServerException ex)
			{
				// Server exceptions keep their own error code and session id; everything else
				// becomes UnknownError.
				return ex.ToResponse();
			}
			catch (Exception ex)
			{
				return WrapError(ex);
			}
		}

		/// <summary>
		/// Executes given lambda with a session. Fills in the default session if none given.
		/// </summary>
		/// <param name="func">Lambda</param>
		/// <param name="sid">Session id</param>
		/// <returns>Response</returns>
		public static IWebDriverResponse TryWithSession(Func<WebDriverSession, object> func, string sid)
		{
			try
			{
				var sessionManager = ServiceContainer.Get<ISessionManager>();
				// An unknown explicit id is rejected here; a null id falls through to the default
				// session below.
				if (!sessionManager.TryGet(sid, out WebDriverSession session) && sid != null)
				{
					return WebDriverResponse.Error(sid, WebDriverError.InvalidSessionId, "No such session.", "");
				}

				if (sid == null)
				{
					// With a null sid the first stored session is used, so this relies on there
					// being at most one session.
					session = sessionManager.GetDefaultSession();
					if (session == null)
					{
						return WebDriverResponse.Error(sid, WebDriverError.InvalidSessionId, "No default session.", "");
					}
				}

				var result = func(session);

				if (result is IWebDriverResponse)
				{
					return result as IWebDriverResponse;
				}
				else
				{
					// The success response echoes the sid as given, which is null when the default
					// session was used.
					return WebDriverResponse.GetResponse(JsonWireProtocolEnum.Success, sid, result);
				}
			}
			catch (WebDriverServerException ex)
			{
				return ex.ToResponse();
			}
			catch (Exception ex)
			{
				return WrapError(ex);
			}
		}

		/// <summary>
		/// Obtains an <c>IWebDriverImpl</c> instance from the <c>default</c> session.
		/// </summary>
		public static IWebDriverImpl GetCurrentSessionImpl()
		{
			var session = ServiceContainer.Get<ISessionManager>().GetDefaultSession();
			// Null when no session exists; callers must check before use.
			return session == null ? null : session.Impl;
		}

		/// <summary>
		/// Handling of unhandled errors to prevent crashing the server.
		/// </summary>
		/// <param name="ex"><c>Exception</c></param>
		/// <returns>Error response object.</returns>
		private static IWebDriverResponse WrapError(Exception ex)
		{
			// Session id is empty because the failing session may not be known here.
			return WebDriverResponse.Error("", WebDriverError.UnknownError, $"Unhandled error: {ex.Message}", ex.StackTrace);
		}
	}
}
