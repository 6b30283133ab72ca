using System.Threading;
using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    /// <summary>
    /// Carries per-request state across the async dispatch. An AsyncLocal
    /// value flows with the async execution context, so it survives awaits
    /// in methods invoked during dispatch.
    /// </summary>
    public sealed class ApiContext
    {
        /// <summary>
        /// Each async flow sees its own value, so concurrent requests do not share overrides.
        /// </summary>
        private static readonly AsyncLocal<ApiContext> current = new AsyncLocal<ApiContext>();

        /// <summary>
        /// The context for the request currently being dispatched on this
        /// execution context, or a fresh default if there is none.
        /// </summary>
        public static ApiContext Current => current.Value ?? new ApiContext();

        /// <summary>
        /// If set to something else than 200 (OK), this status code
        /// will be returned instead.
        /// </summary>
        public HttpStatus ResponseStatusOverride { get; set; }

        internal static void BindNew(HttpRequest request)
        {
            // The request argument is not used; each dispatch starts with an override of zero,
            // which means no override.
            current.Value = new ApiContext();
        }

        /// <summary>Clears the per-request context for the current async scope.</summary>
        public static void Clear()
        {
            current.Value = null;
        }
    }
}
