using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web
{
    public interface IHttpRequestFilter : IWebProcessing
    {
        /// <remarks>
        /// <para>You can modify the request and return it using this interface.</para>
        /// </remarks>
        HttpRequest Filter(WebApp webApp, HttpRequest request, string relativeUri);
    }
}
