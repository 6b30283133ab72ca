using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Http
{
	/// <summary>
	/// Provides an interface which allows implementing custom Ranorex Web handlers.
	/// </summary>
	public interface IHttpRequestHandler
	{
		/// <summary>
		/// Handles a Ranorex Web HTTP request.
		/// </summary>
		/// <param name="request">The HTTP request to handle.</param>
		/// <returns>The Ranorex Web HTTP response to the given request.</returns>
		Task<HttpResponse> Handle(HttpRequest request);
	}
}
