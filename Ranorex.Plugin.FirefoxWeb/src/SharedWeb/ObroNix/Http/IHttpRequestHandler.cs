/*
 * Contract that asynchronously turns one HTTP request into a response.
 */
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    public interface IHttpRequestHandler
    {
        Task<HttpResponse> Handle(HttpRequest request);
    }
}
