using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web
{
	/// <summary>
	/// Implemented by HTTP request pre-processing filters
	/// </summary>
	public interface IHttpRequestFilter : IWebProcessing
	{
		HttpRequest Filter(WebApp webApp, HttpRequest request, string relativeUri);
	}//class
}//nms
