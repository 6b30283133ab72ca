using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web
{
    /// <summary>
    /// Opaque result returned by <see cref="IWebHandler.Handle"/>. The
    /// <see cref="Directive"/> says whether to keep running the pipeline or to
    /// respond immediately with <see cref="Response"/>. Constructed through
    /// <see cref="Continue"/> and <see cref="Respond"/>.
    /// </summary>
    public sealed class WebHandlerResult
    {
        /// <summary>
        /// The constructor is private so Directive and Response can only be paired through Continue
        /// and Respond.
        /// </summary>
        private WebHandlerResult(HandlerDirective directive, HttpResponse response)
        {
            Directive = directive;
            Response = response;
        }

        /// <summary>Whether to keep running the pipeline or to respond immediately.</summary>
        internal HandlerDirective Directive { get; }

        /// <summary>The response to send when the directive is <see cref="HandlerDirective.Respond"/>, otherwise <c>null</c>.</summary>
        public HttpResponse Response { get; }

        /// <summary>Creates a handler result that instructs to keep running the pipeline.</summary>
        public static WebHandlerResult Continue()
        {
            // Continue always carries a null Response.
            return new WebHandlerResult(HandlerDirective.Continue, null);
        }

        /// <summary>Creates a handler result that instructs to respond immediately with the given response.</summary>
        public static WebHandlerResult Respond(HttpResponse response)
        {
            // The response passed here is not checked for null, and WebApp uses it as given.
            return new WebHandlerResult(HandlerDirective.Respond, response);
        }

        /// <summary>Tells the web app what to do with the result of a handler.</summary>
        public enum HandlerDirective
        {
            /// <summary>
            /// Indicates that the web app has to continue to run the pipeline.
            /// </summary>
            Continue,

            /// <summary>
            /// Indicates that the web app should immediately respond with the handler's response.
            /// </summary>
            Respond
        }
    }
}
