/*
 * Wraps TestRail client calls. CheckValidRunId turns a 400 response for a run into an argument
 * error. The WithBusyRetry overloads rerun a request factory while it fails with ClientException.
 * The overloads that take parameters capture their arguments in a lambda and delegate to the
 * single-result version, so every retry invokes the delegate again and issues a fresh request. A
 * retry waits on a clamped Retry-After value for 429 responses, or on a delay derived from elapsed
 * time when the error is busy.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Integrations.TestRail.Core.Resources;
using Ranorex.Integrations.TestRail.Core.RestApi;

namespace Ranorex.Integrations.TestRail.Core.Extensions
{
    internal static class TaskExtensions
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Blocks until the run lookup finishes. Only status "400" becomes an ArgumentException
        /// carrying runId; other client errors are rethrown unchanged.
        /// </summary>
        public static void CheckValidRunId(this Task<RestApi.TestRun> testRunTask, string runId)
        {
            try
            {
                testRunTask.WaitWithClientOrDefaultException();
            }
            catch (ClientException ce)
            {
                if (ce.StatusCode == "400")
                {
                    throw new ArgumentException(string.Format(ExceptionLocalization.InvalidTestRun1A, runId), "runId");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the request and retries only on ClientException. The loop condition checks
        /// --retryCount, so retryCount 0 gives one attempt and 2 gives up to three. The client
        /// error of the last attempt is rethrown.
        /// </summary>
        public static async Task<TResult> WithBusyRetry<TResult>(this Func<Task<TResult>> taskFunc, int retryCount = 0, TimeSpan? retryTimeOut = null)
            where TResult : class, IClientResponse
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // Set once a 429 arrives without a single readable Retry-After header. After that,
            // every later failure is rethrown without a retry.
            bool forbiddenRetry = false;

            do
            {
                try
                {
                    return await taskFunc();
                }
                catch (ClientException ce)
                {
                    if (!forbiddenRetry && retryCount > 0)
                    {
                        if (ce.Response.IndexOf("429") >= 0)
                        {
                            int suggestion = 500;
                            try
                            {
                                if (ce.Headers != null)
                                {
                                    // Single throws InvalidOperationException when the header is
                                    // missing or repeated, which lands in the handler below.
                                    var retryAfterEntry = ce.Headers.Single(hkv => hkv.Key.Equals("Retry-After", StringComparison.InvariantCultureIgnoreCase));
                                    // A non-numeric value leaves suggestion at 0, and the clamp
                                    // then gives 50 ms. The value is read as milliseconds: 2000
                                    // becomes 1000 and 5 becomes 50.
                                    int.TryParse(retryAfterEntry.Value.FirstOrDefault(), out suggestion);
                                    var delay = Math.Min(Math.Max(suggestion, 50), 1000);
                                    await Task.Delay(delay);
                                    continue;
                                }
                            }
                            catch (InvalidOperationException)
                            {
                                // Control then falls through to the IsBusy check, so this attempt
                                // can still retry as busy.
                                forbiddenRetry = true;
                                logger.Warn($"429 encountered, but no Retry-After header present, suggested delay was assumed to be {suggestion} ms.");
                            }
                            catch (Exception ex)
                            {
                                // Other errors leave forbiddenRetry false, so later 429 responses
                                // read the header again.
                                ex.LogWarning(logger, $"Retry-After header interpretation caused an error, suggested delay was assumed to be {suggestion} ms.");
                            }
                        }
                        if (ce.IsBusy)
                        {
                            // TimeSpan(long) counts 100 ns ticks, so the delay is a tenth of the
                            // elapsed milliseconds. After 3000 ms it waits 300 ms, and the wait
                            // grows as retries accumulate.
                            await Task.Delay(new TimeSpan(stopWatch.ElapsedMilliseconds * 1000));
                            continue;
                        }
                    }

                    throw;
                }
            } while (--retryCount >= 0);

            return default(TResult);
        }

        /// <summary>
        /// Binds p1 into a closure so each attempt calls taskFunc(p1) anew. The two- and
        /// three-argument overloads below do the same.
        /// </summary>
        public static async Task<TResult> WithBusyRetry<T1, TResult>(this Func<T1, Task<TResult>> taskFunc, T1 p1, int retryCount = 0, TimeSpan? retryTimeOut = null)
            where TResult : class, IClientResponse
        {
            return await WithBusyRetry<TResult>(() => taskFunc(p1), retryCount, retryTimeOut);
        }

        public static async Task<TResult> WithBusyRetry<T1, T2, TResult>(this Func<T1, T2, Task<TResult>> taskFunc, T1 p1, T2 p2, int retryCount = 0, TimeSpan? retryTimeOut = null)
            where TResult : class, IClientResponse
        {
            return await WithBusyRetry<TResult>(() => taskFunc(p1, p2), retryCount, retryTimeOut);
        }

        public static async Task<TResult> WithBusyRetry<T1, T2, T3, TResult>(this Func<T1, T2, T3, Task<TResult>> taskFunc, T1 p1, T2 p2, T3 p3, int retryCount = 0, TimeSpan? retryTimeOut = null)
            where TResult : class, IClientResponse
        {
            return await WithBusyRetry<TResult>(() => taskFunc(p1, p2, p3), retryCount, retryTimeOut);
        }
    }
}
