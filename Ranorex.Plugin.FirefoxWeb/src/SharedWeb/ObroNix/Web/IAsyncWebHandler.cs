/*
 * Asynchronous counterpart of IWebHandler: Handle returns a task of WebHandlerResult for a request
 * and relative URI, Init receives the owning WebApp, and SupportedMethods lists methods.
 */
using Ranorex.SharedWeb.ObroNix.Http;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Web
{
	public interface IAsyncWebHandler : IWebProcessing, IDisposable
	{
		Task<WebHandlerResult> Handle(WebApp webApp, HttpRequest request, string relativeUri);

		void Init(WebApp owner);

		IList<HttpMethod> SupportedMethods { get; }
	}
}
