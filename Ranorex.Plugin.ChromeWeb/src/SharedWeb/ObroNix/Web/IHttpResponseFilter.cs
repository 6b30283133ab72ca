using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web
{
	/// <summary>
	/// Implemented by HTTP response post-processing filters
	/// </summary>
	public interface IHttpResponseFilter : IWebProcessing
	{
		HttpResponse Filter(WebApp webApp, HttpResponse response, string relativeUri);
	}
}//namespace
