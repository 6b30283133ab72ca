using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web
{
    public interface IHttpResponseFilter : IWebProcessing
    {
        /// <remarks>
        /// <para>You can modify the response and return it using this interface.</para>
        /// </remarks>
        HttpResponse Filter(WebApp webApp, HttpResponse response, string relativeUri);
    }
}
