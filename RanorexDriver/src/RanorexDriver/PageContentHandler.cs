/*
 * Web handler that serves the embedded index page as text/html for an empty relative path and
 * returns Continue for every other path.
 */
using System.Collections.Generic;
using Ranorex.SharedWeb.ObroNix.Http;
using Ranorex.SharedWeb.ObroNix.Web;

namespace RanorexDriver
{
    class PageContentHandler : IWebHandler
    {
        public WebHandlerResult Handle(WebApp webApp, HttpRequest request, string relativeUri)
        {
            if (relativeUri == string.Empty)
            {
                return WebHandlerResult.Respond(new HttpResponse(HttpStatus.OK, request, PageContent.index_html, "text/html"));
            }

            return WebHandlerResult.Continue();
        }

        public void Init(WebApp owner)
        {
            // Ignore
        }

        public void Dispose()
        {
            // Ignore
        }

        /// <summary>
        /// A new array is built on each access; GET and POST both receive the page.
        /// </summary>
        public IList<HttpMethod> SupportedMethods => new[] { HttpMethod.Get, HttpMethod.Post };
    }
}
