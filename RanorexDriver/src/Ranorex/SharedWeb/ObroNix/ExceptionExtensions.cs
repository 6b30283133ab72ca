using System;
using System.Linq;
using System.Reflection;

namespace Ranorex.SharedWeb.ObroNix
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Returns the innermost real exception, unwrapping the reflection and
        /// aggregate wrappers that would otherwise mask the underlying cause.
        /// </summary>
        public static Exception Unwrap(this Exception ex)
        {
            // Recursion peels nested wrappers, for example a TargetInvocationException around an
            // AggregateException.
            if (ex is TargetInvocationException tie && tie.InnerException != null)
                return tie.InnerException.Unwrap();

            // Only the first inner exception is followed; any other aggregated causes are dropped.
            if (ex is AggregateException ae && ae.InnerExceptions.Count > 0)
                return ae.InnerExceptions.FirstOrDefault().Unwrap();

            return ex;
        }
    }
}
