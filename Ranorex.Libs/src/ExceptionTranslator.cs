/*
 * Runs a delegate and rethrows any exception it raises as whatever exception the caller's
 * translation function builds, so failures can be mapped to other exception types.
 */
using System;

namespace Ranorex.Libs
{
    internal static class ExceptionTranslator
    {
        public static TResult Try<TResult>(Func<TResult> func, Func<Exception, Exception> translateException)
        {
            if (func == null) throw new ArgumentException("'func' must not be null.");
            if (translateException == null) throw new ArgumentException("'translateException' must not be null.");

            try
            {
                return func();
            }
            catch (Exception e)
            {
                // The original stack trace survives only if the translator wraps e as an inner
                // exception.
                throw translateException(e);
            }
        }
    }
}
