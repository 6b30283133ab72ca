/*
 * Synchronous, disposable handler contract: Init receives the owning WebApp, Handle maps request
 * and relative URI to WebHandlerResult.
 */
using Ranorex.SharedWeb.ObroNix.Http;
using System;
using System.Collections.Generic;

namespace Ranorex.SharedWeb.ObroNix.Web
{
    public interface IWebHandler : IWebProcessing, IDisposable
    {
        WebHandlerResult Handle(WebApp webApp, HttpRequest request, string relativeUri);

        void Init(WebApp owner);

        IList<HttpMethod> SupportedMethods { get; }
    }
}
