using System;
using System.Threading;

namespace Ranorex.Plugin.CefHost
{
    internal static class Retry
    {
        /// <summary>
        /// Calls the function once and up to retryCount more times, interval apart, until its result is accepted;
        /// the last result is returned either way.
        /// </summary>
        public static T Do<T>(Func<T> function, TimeSpan interval, int retryCount, Func<T, bool> accept)
        {
            var result = function();
            for (var retry = 0; retry < retryCount && !accept(result); retry++)
            {
                Thread.Sleep(interval);
                result = function();
            }
            return result;
        }
    }
}
