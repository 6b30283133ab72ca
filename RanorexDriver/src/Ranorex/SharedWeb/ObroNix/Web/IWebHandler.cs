using Ranorex.SharedWeb.ObroNix.Http;
using System;
using System.Collections.Generic;
using RanorexDriver.Server;

namespace Ranorex.SharedWeb.ObroNix.Web
{
    /// <summary includeSignature = "true">
    /// Handles a particular requests given a certain WebApp
    /// </summary>
    /// <remarks>An <see cref="IWebHandler"></see> is stateful and has access to the data structure exposed by the
    /// <see cref="WebApp"></see>.
    /// To retrieve a list of all supported HTTP verbs use the <see cref="SupportedMethods"></see> list.
    /// </remarks>
    public interface IWebHandler : IWebProcessing, IDisposable
    {
        /// <summary>
        /// A list of all supported HTTP verbs
        /// </summary>
        IList<HttpMethod> SupportedMethods { get; }

        /// <summary>
        /// Handle (intercept/override) a certain request
        /// </summary>
        WebHandlerResult Handle(WebApp webApp, HttpRequest request, string relativeUri);

        /// <remarks>
        /// This function will be called by the <see cref="WebApp"></see> when this instance of the handler is attached to the web
        /// app.
        /// </remarks>
        void Init(WebApp owner);
    }
}
