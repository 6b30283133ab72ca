using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web
{
	/// <summary>
	/// Provides an interface which allows implementing custom Ranorex Web handlers.
	/// This handler can be used to filter Ranorex Web HTTP responses.
	/// </summary>
	public interface IHttpResponseFilter : IWebProcessing
	{
		/// <summary>
		/// Filter HTTP responses issued from the Ranorex Web HTTP server.
		/// </summary>
		/// <param name="webApp">The web application.</param>
		/// <param name="response">The outgoing HTTP response.</param>
		/// <param name="relativeUri">The relative URI of the outgoing HTTP response.</param>
		/// <returns>The filtered HTTP response.</returns>
		HttpResponse Filter(WebApp webApp, HttpResponse response, string relativeUri);
	}
}
