using System;
using System.Collections.Generic;
using Ranorex.SharedWeb.ObroNix.Http;
using Ranorex.SharedWeb.ObroNix.Http.WS;

namespace Ranorex.SharedWeb.ObroNix.Web
{
	/// <summary>
	/// Implemented by request handlers which process requests based on an HTTP method
	/// and URI (e.g. REST API)
	/// </summary>
	public interface IWebHandler : IWebProcessing, IDisposable
	{
		/// <summary>
		/// HTTP methods supported by this handler
		/// </summary>
		IList<HttpMethod> SupportedMethods { get; }

		/// <summary>
		/// Initialize the handler for its owning web application
		/// </summary>
		/// <param name="owner"></param>
		void Init(WebApp owner);

		/// <summary>
		/// Handle a request for the requested HTTP method
		/// </summary>
		/// <param name="webApp"></param>
		/// <param name="request"></param>
		/// <param name="relativeUri"></param>
		/// <returns></returns>
		WebHandlerResult Handle(WebApp webApp, HttpRequest request, string relativeUri);
	}//class
}//nms
