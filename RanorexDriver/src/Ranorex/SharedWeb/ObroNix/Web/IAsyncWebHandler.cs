using Ranorex.SharedWeb.ObroNix.Http;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Web
{
    /// <summary>
    /// Handles a particular request asynchronously given a certain WebApp
    /// </summary>
    public interface IAsyncWebHandler : IWebProcessing, IDisposable
    {
        /// <summary>
        /// Handle (intercept/override) a certain request
        /// </summary>
        Task<WebHandlerResult> Handle(WebApp webApp, HttpRequest request, string relativeUri);

        /// <remarks>
        /// Called by the <see cref="WebApp"></see> when this instance of the handler is attached to the web app.
        /// </remarks>
        void Init(WebApp owner);

        /// <summary>
        /// A list of all supported HTTP verbs
        /// </summary>
        IList<HttpMethod> SupportedMethods { get; }
    }
}
