/*
 * Handles one API request. It splits the relative path, parses any request body as JSON, and
 * passes the HTTP method, the first path segment, the remaining segments, the body and the query
 * parameters to WebApiRouter.Dispatch. BuildResponse turns the returned value into an HTTP
 * response. Failures become JSON objects with a single message field. An ApiContext is bound
 * around the dispatch so a handler can override the response status, and it is cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ranorex.SharedWeb.ObroNix;
using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    /// <summary>
    /// Pipeline stage that dispatches a request to a registered <see cref="IWebApi"/>.
    /// Request format: <c>{GET|POST|PUT|DELETE}/{entity}/{verb...}?{args}</c>.
    /// </summary>
    internal sealed class ApiDispatchHandler : IAsyncWebHandler
    {
        /// <summary>
        /// OPTIONS is listed, so WebApp also hands OPTIONS requests to this stage.
        /// </summary>
        private static readonly HttpMethod[] methods =
        {
            HttpMethod.Get, HttpMethod.Post, HttpMethod.Put, HttpMethod.Delete, HttpMethod.Options
        };

        private readonly WebApiRouter router;

        public ApiDispatchHandler(WebApiRouter router) => this.router = router;

        public IList<HttpMethod> SupportedMethods => methods;
        public void Init(WebApp owner) { }
        public void Dispose() { }

        public async Task<WebHandlerResult> Handle(WebApp webApp, HttpRequest request, string relativeUri)
        {
            var args = ParseUtil.SplitUriPath(relativeUri);
            // An empty path answers 404 without touching the body.
            if (args.Length == 0)
                return WebHandlerResult.Respond(ErrorResponse(HttpStatus.NotFound, "Invalid API name"));

            var verb = args[0];
            var rest = args.Skip(1).ToArray();

            object body = null;
            if (request.ContentData != null)
            {
                // A body that is not valid JSON answers 400 with the parser's message, before any
                // context is bound.
                try { body = JToken.Parse(request.GetContentString()); }
                catch (Newtonsoft.Json.JsonException ex) { return WebHandlerResult.Respond(ErrorResponse(HttpStatus.BadRequest, ex.Message)); }
            }

            // Per-request API context, visible down to the handler method.
            ApiContext.BindNew(request);
            try
            {
                var methodStr = ParseUtil.GetMethodString(request.Method);
                // body is either null or a JToken, so the cast does not fail.
                var (result, mime) = await router.Dispatch(methodStr, verb, rest, (JToken)body, request.Parameters).ConfigureAwait(false);
                var response = BuildResponse(result, mime, request.Method);

                var ctx = ApiContext.Current;
                // Zero means no override was set, so the status chosen by BuildResponse stays.
                if (ctx.ResponseStatusOverride != 0) response.Status = ctx.ResponseStatusOverride;

                return WebHandlerResult.Respond(response);
            }
            catch (Exception ex)
            {
                // Handler methods are run through reflection, which wraps their exceptions.
                // Unwrapping reports the handler's own message, and every failure here answers
                // 500.
                var cause = UnwrapException(ex);
                return WebHandlerResult.Respond(ErrorResponse(HttpStatus.InternalServerError, cause.Message));
            }
            finally
            {
                // Clearing in finally keeps a status override from carrying into later work on the
                // same flow.
                ApiContext.Clear();
            }
        }

        private static HttpResponse BuildResponse(object resultObj, string mimeType, HttpMethod method)
        {
            if (resultObj is byte[] bytes)
                return new HttpResponse(HttpStatus.OK, null, bytes, mimeType ?? "application/octet-stream");

            if (resultObj is JToken token)
            {
                // Tokens are always sent as indented JSON, and any MIME type given by the router
                // is ignored.
                return new HttpResponse(HttpStatus.OK, null, token.ToString(Newtonsoft.Json.Formatting.Indented), "application/json");
            }

            if (resultObj == null)
            {
                // A null result gives an empty 200 for PUT, POST and DELETE, and 204 for the other
                // methods, such as GET and OPTIONS.
                var st = method is HttpMethod.Put or HttpMethod.Post or HttpMethod.Delete ? HttpStatus.OK : HttpStatus.NoContent;
                return new HttpResponse(st);
            }

            // Any other object is serialized by Newtonsoft's default rules.
            return new HttpResponse(HttpStatus.OK, null, Newtonsoft.Json.Linq.JToken.FromObject(resultObj).ToString(Newtonsoft.Json.Formatting.Indented), "application/json");
        }

        private static HttpResponse ErrorResponse(HttpStatus status, string message)
        {
            // Produces a body such as {"message": "Invalid API name"}.
            var jobj = JObject.FromObject(new
            {
                message,
            });
            return new HttpResponse(status, null, jobj.ToString(Newtonsoft.Json.Formatting.Indented), "application/json");
        }

        private static Exception UnwrapException(Exception ex)
        {
            // TargetInvocationException -> original cause.
            if (ex is System.Reflection.TargetInvocationException t && t.InnerException != null)
                return UnwrapException(t.InnerException);
            return ex;
        }
    }
}
