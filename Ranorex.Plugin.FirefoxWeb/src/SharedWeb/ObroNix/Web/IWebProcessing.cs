/*
 * Defines an empty marker interface shared by handlers and filters, plus request and response
 * filter contracts that take the WebApp and relative URI.
 */
namespace Ranorex.SharedWeb.ObroNix.Web
{
    public interface IWebProcessing
    {
    }

    public interface IHttpRequestFilter : IWebProcessing
    {
        Http.HttpRequest Filter(WebApp webApp, Http.HttpRequest request, string relativeUri);
    }

    public interface IHttpResponseFilter : IWebProcessing
    {
        Http.HttpResponse Filter(WebApp webApp, Http.HttpResponse response, string relativeUri);
    }
}
