using System;
using System.Collections.Generic;
using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web
{
	/// <summary>
	/// Provides the basic interface for web request handling.
	/// </summary>
	public interface IWebHandler : IWebProcessing, IDisposable
	{
		/// <summary>
		/// Initializes the web request handler.
		/// </summary>
		/// <param name="owner">The web application to which this handler is bound.</param>
		void Init(WebApp owner);

		/// <summary>
		/// Handles the request.
		/// </summary>
		/// <param name="webApp">The web application which invokes the handler.</param>
		/// <param name="request">The web request object.</param>
		/// <param name="relativeUri">The URI of the request relative to the handler's base URI.</param>
		/// <returns>An HTTP response object.</returns>
		WebHandlerResult Handle(WebApp webApp, HttpRequest request, string relativeUri);

		/// <summary>
		/// The list of all HTTP request methods supported by the web handler.
		/// </summary>
		IList<HttpMethod> SupportedMethods { get; }
	}
}
