/*
 * Declares one asynchronous method that turns an HttpRequest into an HttpResponse.
 */
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    public interface IHttpRequestHandler
    {
        Task<HttpResponse> Handle(HttpRequest request);
    }
}
