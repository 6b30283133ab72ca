using Ranorex.SharedWeb.ObroNix.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Web
{
    /// <summary>
    /// A WebApp is a set of handlers running on a common web location, e.g. 'http://localhost:3000/'
    /// </summary>
    public sealed class WebApp : IHttpRequestHandler
    {
        /// <summary>
        /// Defaults to the root until AddLocation sets a prefix; each AddLocation call replaces
        /// both the prefix and the pipeline.
        /// </summary>
        private string urlPrefix = "/";
        private IReadOnlyList<IWebProcessing> pipeline = Array.Empty<IWebProcessing>();

        /// <summary>
        /// The authenticator and session store arguments are accepted but never stored.
        /// </summary>
        public WebApp(string displayName, object userAuthenticator = null, object sessionStore = null, WebAppSettings settings = null)
        {
            if (displayName == null) throw new ArgumentNullException("displayName");
            this.Settings = settings ?? new WebAppSettings();
        }

        /// <summary>
        /// The request location (host, port, base uri) of this web app.
        /// </summary>
        public WebAppSettings Settings { get; }

        /// <summary>
        /// Specifies the URL host, prefix and a handler pipeline to run.
        /// </summary>
        public WebApp AddLocation(string host, string prefix, IReadOnlyList<IWebProcessing> handlerPipeline)
        {
            if (handlerPipeline == null) { throw new ArgumentNullException("handlerPipeline"); }

            this.urlPrefix = ParseUtil.NormalizeUriPath(prefix);
            this.pipeline = handlerPipeline;
            // Every stage is initialized with this app at registration time, before any request is
            // handled.
            foreach (var stage in handlerPipeline)
            {
                (stage as IWebHandler)?.Init(this);
                (stage as IAsyncWebHandler)?.Init(this);
            }
            return this;
        }

        async Task<HttpResponse> IHttpRequestHandler.Handle(HttpRequest request)
        {
            var normalizedUri = ParseUtil.NormalizeUriPath(request.LocalUrl);
            // The prefix is removed by length alone, without checking that the path really begins
            // with it.
            var relativeUri = normalizedUri.Length >= urlPrefix.Length ? normalizedUri.Remove(0, urlPrefix.Length) : normalizedUri;
            // If no stage responds, the result stays 204 No Content.
            var result = new HttpResponse(HttpStatus.NoContent);
            var procComplete = false;

            // Every stage is visited even after a response is chosen, so response filters placed
            // later in the pipeline still run.
            foreach (var stage in pipeline)
            {
                if (stage == null) { continue; }
                try
                {
                    if (!procComplete)
                    {
                        var webStage = stage as IWebHandler;
                        var asyncStage = stage as IAsyncWebHandler;
                        // Stages with a null SupportedMethods list accept every HTTP method.
                        if ((webStage != null && Supports(webStage.SupportedMethods, request))
                            || (asyncStage != null && Supports(asyncStage.SupportedMethods, request)))
                        {
                            // A stage that implements both handler interfaces is only called
                            // synchronously.
                            var handlerResult = webStage != null
                                ? webStage.Handle(this, request, relativeUri)
                                : await asyncStage.Handle(this, request, relativeUri).ConfigureAwait(false);
                            if (handlerResult.Directive == WebHandlerResult.HandlerDirective.Respond)
                            {
                                result = handlerResult.Response;
                                procComplete = true;
                            }
                        }
                    }
                    // Request filters only affect stages that come after them, and they stop
                    // applying once a response is set.
                    if (stage is IHttpRequestFilter requestFilter && !procComplete)
                    {
                        var filteredRequest = requestFilter.Filter(this, request, relativeUri);
                        // A null result leaves the request unchanged.
                        if (filteredRequest != null)
                        {
                            request = filteredRequest;
                        }
                    }
                    // Response filters run only after some earlier stage has responded, so a
                    // filter placed before the handler never sees the response.
                    if (stage is IHttpResponseFilter responseFilter && procComplete)
                    {
                        var filteredResult = responseFilter.Filter(this, result, relativeUri);
                        // A null result leaves the response unchanged.
                        if (filteredResult != null)
                        {
                            result = filteredResult;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error replaces any response built so far, and the loop keeps going, so
                    // later response filters still apply to the error.
                    result = new HttpResponse(HttpStatus.InternalServerError);
                    procComplete = true;
                    var errMsg = $"An internal error occurred while processing the request (stage: {stage?.ToString()}).\r\n";
                    // Stack traces are included unless ShowErrorStackTrace is turned off.
                    errMsg += Settings.ShowErrorStackTrace ? ex.ToString() : ex.Message;
                    result.SetContent(errMsg, "text/plain");
                }
            }
            return result;
        }

        private static bool Supports(IList<HttpMethod> supportedMethods, HttpRequest request)
        {
            return supportedMethods == null || supportedMethods.Contains(request.Method);
        }
    }

    /// <summary>
    /// An object that encapsulates connection related settings.
    /// </summary>
    public sealed class WebAppSettings
    {
        /// <summary>
        /// Physical web application root directory, may be used by file handlers. Must be absolute path.
        /// </summary>
        public string WebBaseDirectory { get; set; }

        /// <summary>
        /// Determines whether or not a stack trace should be included if an internal error occurred.
        /// Default = <c>true</c>.
        /// Note: Consider setting this to <c>false</c> in non debug scenarios to avoid information leaks.
        /// </summary>
        public bool ShowErrorStackTrace { get; set; } = true;
    }
}
