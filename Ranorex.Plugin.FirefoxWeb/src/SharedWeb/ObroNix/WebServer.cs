/*
 * Holds shared web-server plumbing. It includes a lock-guarded static service registry, string and
 * exception helpers, the WebHandlerResult outcome type, WebApp, and the per-request ApiContext.
 * WebApp.Handle strips the location prefix and walks its pipeline in order. The first stage that
 * supports the method and answers Respond supplies the response. Request filters run before that
 * point and response filters after it. A stage exception becomes a 500 text response. ApiContext
 * lives in an AsyncLocal so code awaited below a dispatch sees the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix
{
    /// <summary>Minimal static service container.</summary>
    public static class ServiceContainer
    {
        /// <summary>
        /// Entries are keyed by the static type argument, so Register&lt;IFoo&gt;(x) is not found
        /// by Get&lt;Foo&gt;().
        /// </summary>
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        private static readonly object gate = new object();

        public static void Register<T>(T instance)
        {
            // Registering the same type again replaces the earlier instance without disposing it.
            lock (gate) services[typeof(T)] = instance;
        }

        public static T Get<T>()
        {
            // An unregistered type gives default(T), which is null for reference types.
            lock (gate) return services.TryGetValue(typeof(T), out var obj) ? (T)obj : default;
        }

        public static void DisposeAll()
        {
            lock (gate)
            {
                // Entries are disposed while the lock is held, then the registry is emptied, so
                // Get afterwards returns default.
                foreach (var obj in services.Values)
                    (obj as IDisposable)?.Dispose();
                services.Clear();
            }
        }
    }

    public static class StringExtensions
    {
        public static string UpTo(this string input, char splitter)
        {
            var index = input.IndexOf(splitter);
            // "a=b" with '=' gives "a". Without the splitter, the whole input is returned.
            return index == -1 ? input : input.Substring(0, index);
        }

        public static string AfterFirst(this string input, char splitter)
        {
            var index = input.IndexOf(splitter);
            // "a=b" with '=' gives "b", using length 3-1-1=1. Without the splitter, the result is
            // empty.
            return index == -1 ? string.Empty : input.Substring(index + 1, input.Length - 1 - index);
        }

        public static bool Equali(this string s, string other) =>
            string.Compare(s, other, StringComparison.OrdinalIgnoreCase) == 0;
    }

    public static class ExceptionExtensions
    {
        /// <summary>Unwraps TargetInvocationException / AggregateException to the original cause.</summary>
        public static Exception Unwrap(this Exception ex)
        {
            if (ex is TargetInvocationException t && t.InnerException != null) return t.InnerException.Unwrap();
            // Only the first inner exception of an AggregateException is followed.
            if (ex is AggregateException a && a.InnerExceptions.Count > 0) return a.InnerExceptions.FirstOrDefault().Unwrap();
            return ex;
        }
    }
}

namespace Ranorex.SharedWeb.ObroNix.Web
{
    /// <summary>Outcome of a single pipeline stage.</summary>
    public sealed class WebHandlerResult
    {
        public enum HandlerDirective { Continue, Respond }

        private WebHandlerResult(HandlerDirective directive, Http.HttpResponse response)
        {
            Directive = directive;
            Response = response;
        }

        internal HandlerDirective Directive { get; }
        public Http.HttpResponse Response { get; }

        /// <summary>
        /// Continue tells WebApp to try the next stage, and Respond ends handler processing with
        /// the given response.
        /// </summary>
        public static WebHandlerResult Continue() => new WebHandlerResult(HandlerDirective.Continue, null);
        public static WebHandlerResult Respond(Http.HttpResponse response) => new WebHandlerResult(HandlerDirective.Respond, response);
    }

    /// <summary>
    /// Hosts one web location: maps <c>/prefix/...</c> paths to an ordered list of
    /// processing stages (<see cref="IWebHandler"/>, <see cref="IHttpRequestFilter"/>,
    /// <see cref="IHttpResponseFilter"/>). Implements <see cref="Http.IHttpRequestHandler"/>.
    /// </summary>
    public sealed class WebApp : Http.IHttpRequestHandler
    {
        private string urlPrefix = "/";
        /// <summary>
        /// Until AddLocation is called, the prefix is "/" and the pipeline is empty, so every
        /// request gets the default 204.
        /// </summary>
        private IReadOnlyList<IWebProcessing> pipeline = Array.Empty<IWebProcessing>();

        public WebApp(string displayName, object userAuthenticator = null, object sessionStore = null, WebAppSettings settings = null)
        {
            if (displayName == null) throw new ArgumentNullException(nameof(displayName));
            Settings = settings ?? new WebAppSettings();
        }

        public WebAppSettings Settings { get; }

        /// <summary>Registers a host/prefix pair and the ordered processing pipeline serving it.</summary>
        public WebApp AddLocation(string host, string prefix, IReadOnlyList<IWebProcessing> handlerPipeline)
        {
            if (handlerPipeline == null) throw new ArgumentNullException(nameof(handlerPipeline));

            // Each call replaces the prefix and pipeline set by an earlier call.
            urlPrefix = ParseUtil.NormalizeUriPath(prefix);
            pipeline = handlerPipeline;

            // A stage that implements both handler interfaces gets both Init calls.
            foreach (var stage in handlerPipeline)
            {
                (stage as IWebHandler)?.Init(this);
                (stage as IAsyncWebHandler)?.Init(this);
            }
            return this;
        }

        async Task<Http.HttpResponse> Http.IHttpRequestHandler.Handle(Http.HttpRequest request)
        {
            var localUrl = ParseUtil.NormalizeUriPath(request.LocalUrl);
            // The first urlPrefix.Length characters are removed without checking that they equal
            // the prefix.
            var relativeUri = localUrl.Length >= urlPrefix.Length ? localUrl.Remove(0, urlPrefix.Length) : localUrl;

            // If no stage responds, the request ends with an empty 204.
            Http.HttpResponse result = new Http.HttpResponse(Http.HttpStatus.NoContent);
            bool procComplete = false;

            foreach (var stage in pipeline)
            {
                if (stage is null) continue;
                try
                {
                    if (!procComplete)
                    {
                        // A stage is run as a handler only if it implements a handler interface
                        // whose SupportedMethods is null or contains the request method.
                        // Filter-only stages skip this.
                        bool supports = (stage as IWebHandler) is { } sync && Supports(sync.SupportedMethods, request)
                            || (stage as IAsyncWebHandler) is { } async2 && Supports(async2.SupportedMethods, request);

                        if (supports)
                        {
                            // The synchronous interface wins when a stage implements both.
                            WebHandlerResult hres = stage is IWebHandler h
                                ? h.Handle(this, request, relativeUri)
                                : await ((IAsyncWebHandler)stage).Handle(this, request, relativeUri).ConfigureAwait(false);

                            // Continue leaves processing open, so the next stage gets its turn.
                            if (hres.Directive == WebHandlerResult.HandlerDirective.Respond)
                            {
                                result = hres.Response;
                                procComplete = true;
                            }
                        }
                    }

                    // A request filter may rewrite the request before later handlers see it.
                    if (stage is IHttpRequestFilter reqFilter && !procComplete)
                    {
                        // Request filters run only until a response is chosen. A null result keeps
                        // the current request, and a rewritten request is what all later stages
                        // see.
                        var filtered = reqFilter.Filter(this, request, relativeUri);
                        if (filtered != null) request = filtered;
                    }

                    if (stage is IHttpResponseFilter resFilter && procComplete)
                    {
                        // Response filters run from the responding stage onward, including on
                        // error responses, and a null result keeps the current response.
                        var filtered = resFilter.Filter(this, result, relativeUri);
                        if (filtered != null) result = filtered;
                    }
                }
                catch (Exception ex)
                {
                    // Marking processing complete skips the remaining handlers, but later response
                    // filters still see and may replace this 500.
                    result = new Http.HttpResponse(Http.HttpStatus.InternalServerError);
                    procComplete = true;
                    var msg = "An internal error occurred while processing the request (stage: " + stage + ").\r\n" +
                              (Settings.ShowErrorStackTrace ? ex.ToString() : ex.Message);
                    result.SetContent(msg, "text/plain");
                }
            }

            return result;
        }

        private static bool Supports(IList<Http.HttpMethod> supportedMethods, Http.HttpRequest request)
            => supportedMethods == null || supportedMethods.Contains(request.Method);
    }

    public sealed class WebAppSettings
    {
        public string WebBaseDirectory { get; set; }
        /// <summary>
        /// Stack traces are shown in error responses unless this is turned off.
        /// </summary>
        public bool ShowErrorStackTrace { get; set; } = true;
    }
}

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    // Per-request API context; a static AsyncLocal flows it across continuations
    // down to the API handler method.
    public sealed class ApiContext
    {
        /// <summary>
        /// AsyncLocal gives each asynchronous flow its own value, which flows into awaited calls
        /// made after it is set.
        /// </summary>
        private static readonly System.Threading.AsyncLocal<ApiContext> current = new System.Threading.AsyncLocal<ApiContext>();

        /// <summary>
        /// Replaces any context already bound to the current flow with a new, empty one.
        /// </summary>
        internal static void BindNew(Http.HttpRequest request) => current.Value = new ApiContext();
        public static void Clear() => current.Value = null;
        /// <summary>
        /// With nothing bound, a new instance is returned that is not stored, so writes to it are
        /// not seen by later reads.
        /// </summary>
        public static ApiContext Current => current.Value ?? new ApiContext();
        /// <summary>
        /// Zero means no override. ApiDispatchHandler applies any other value to the response
        /// status.
        /// </summary>
        public Http.HttpStatus ResponseStatusOverride { get; set; }
    }
}
