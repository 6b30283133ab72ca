/*
 * Turns an API request path into a router call and the router's result into an HTTP response.
 * Handle takes the first path segment as the entity name and the rest as path arguments, parses
 * any request body as JSON, then binds a fresh ApiContext before awaiting WebApiRouter.Dispatch so
 * the invoked method can set a status override. BuildResponse picks the response form from the
 * result's runtime type. An exception in the dispatch block becomes a 500 JSON error, and the
 * context is cleared in finally whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    /// <summary>
    /// WebApp pipeline stage that routes API requests through a
    /// <see cref="WebApiRouter"/>, converting dispatch results into JSON or
    /// binary HTTP responses.
    /// </summary>
    internal sealed class ApiDispatchHandler : IAsyncWebHandler
    {
        /// <summary>
        /// WebApp calls Handle only for request methods in this list and skips this stage for any
        /// other.
        /// </summary>
        private static readonly HttpMethod[] methods = new[]
        {
            HttpMethod.Get,
            HttpMethod.Post,
            HttpMethod.Put,
            HttpMethod.Delete,
            HttpMethod.Options
        };

        private readonly WebApiRouter router;

        /// <summary>
        /// Creates a dispatch handler bound to the given router instance.
        /// </summary>
        public ApiDispatchHandler(WebApiRouter router)
        {
            this.router = router;
        }

        public IList<HttpMethod> SupportedMethods { get { return methods; } }

        public void Init(WebApp owner) { }

        public void Dispose() { }

        public async Task<WebHandlerResult> Handle(WebApp webApp, HttpRequest request, string relativeUri)
        {
            // parse arguments
            var args = ParseUtil.SplitUriPath(relativeUri);
            // An empty relative path names no entity, so the request is answered 404 without
            // touching the router.
            if (args.Length == 0)
            {
                return WebHandlerResult.Respond(ErrorResponse(HttpStatus.NotFound, "Invalid API name"));
            }
            var name = args[0];
            // If the split yields [x, a, b], the entity name is x and the path arguments are [a,
            // b], so route patterns are indexed from the segment after the entity.
            args = args.Skip(1).ToArray();

            // parse body
            JToken body = null;
            // The body is parsed only when content is present; malformed JSON returns 400 with the
            // parser's message before any context is bound, so nothing needs clearing on that
            // path.
            if (request.ContentData != null)
            {
                try
                {
                    body = JToken.Parse(request.GetContentString());
                }
                catch (JsonException ex)
                {
                    return WebHandlerResult.Respond(ErrorResponse(HttpStatus.BadRequest, ex.Message));
                }
            }
            // Binding must come before Dispatch so code running inside the invoked method reads
            // this request's context through ApiContext.Current; the finally block removes it
            // again.
            ApiContext.BindNew(request);
            try
            {
                // call method
                var (id, mimeType) = await router.Dispatch(
                    verb: ParseUtil.GetMethodString(request.Method),
                    entity: name,
                    args: args,
                    body: body,
                    queryParams: request.Parameters
                ).ConfigureAwait(false);

                // build response
                var response = BuildResponse(id, mimeType, request.Method);

                // override status code?
                var apiContext = ApiContext.Current;
                // An override that was never set keeps the enum's default of zero, so the status
                // chosen by BuildResponse stands.
                if (apiContext.ResponseStatusOverride != 0)
                {
                    response.Status = apiContext.ResponseStatusOverride;
                }

                return WebHandlerResult.Respond(response);
            }
            catch (Exception ex)
            {
                // Reflection wraps exceptions thrown by the invoked method in
                // TargetInvocationException; unwrapping puts the method's own message into the
                // error body instead of the wrapper's text.
                var inner = UnwrapException(ex);
                return WebHandlerResult.Respond(ErrorResponse(HttpStatus.InternalServerError, inner.Message));
            }
            finally
            {
                ApiContext.Clear();
            }
        }

        private static HttpResponse BuildResponse(object resultObj, string mimeType, HttpMethod method)
        {
            if (resultObj is byte[] binaryResult)
            {
                // Binary results are sent raw, using the ApiResultType mime type when declared and
                // application/octet-stream otherwise.
                return new HttpResponse(HttpStatus.OK, null, binaryResult, mimeType ?? "application/octet-stream");
            }
            else if (resultObj is JToken tokenResult)
            {
                return new HttpResponse(HttpStatus.OK, null, tokenResult.ToString(Formatting.Indented), "application/json");
            }
            else if (resultObj == null)
            {
                // A null result, as from a void or plain Task method, yields an empty 200 for PUT,
                // POST and DELETE and 204 No Content for every other method.
                return new HttpResponse(
                    method == HttpMethod.Put || method == HttpMethod.Post || method == HttpMethod.Delete
                        ? HttpStatus.OK
                        : HttpStatus.NoContent
                );
            }
            else
            {
                // Any other object is serialized through JToken.FromObject into indented JSON.
                return new HttpResponse(HttpStatus.OK, null, JToken.FromObject(resultObj).ToString(Formatting.Indented), "application/json");
            }
        }

        private static HttpResponse ErrorResponse(HttpStatus status, string message)
        {
            // Error bodies are always a JSON object with a single Message property.
            var errJObj = JObject.FromObject(new { Message = message });
            return new HttpResponse(status, null, errJObj.ToString(Formatting.Indented), "application/json");
        }

        /// <summary>
        /// Only nested TargetInvocationException layers are peeled, recursively; an
        /// AggregateException or any other wrapper is returned as it is.
        /// </summary>
        private static Exception UnwrapException(Exception ex)
        {
            if (ex is System.Reflection.TargetInvocationException tie && tie.InnerException != null)
            {
                return UnwrapException(tie.InnerException);
            }
            return ex;
        }
    }
}
