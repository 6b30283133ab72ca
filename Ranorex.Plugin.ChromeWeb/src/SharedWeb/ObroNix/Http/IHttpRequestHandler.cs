using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Http
{
	/// <summary>
	/// Implemented by all request handlers
	/// </summary>
	public interface IHttpRequestHandler
	{
		Task<HttpResponse> Handle(HttpRequest request);
	}//class
}//nms
