using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web
{
	/// <summary>
	/// Provides an interface which allows implementing custom Ranorex Web handlers.
	/// This handler can be used to filter Ranorex Web HTTP requests.
	/// </summary>
	public interface IHttpRequestFilter : IWebProcessing
	{
		/// <summary>
		/// Filter HTTP requests issued to the Ranorex Web HTTP server.
		/// </summary>
		/// <param name="webApp">The web application.</param>
		/// <param name="request">The incoming HTTP request.</param>
		/// <param name="relativeUri">The relative URI of the incoming HTTP request.</param>
		/// <returns>The filtered HTTP request.</returns>
		HttpRequest Filter(WebApp webApp, HttpRequest request, string relativeUri);
	}
}
