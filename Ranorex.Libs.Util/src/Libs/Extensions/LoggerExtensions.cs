/*
 * Logs a debug, error or warning message at most once per token for the life of the process. A
 * shared static set records every token seen, and a call whose token is already in the set returns
 * without logging.
 */
namespace Ranorex.Libs.Extensions
{
    using System;
    using System.Collections.Generic;
    using NLog;

    /// <summary>
    /// Extension methods for <see cref="NLog.Logger"/>
    /// </summary>
    internal static class LoggerExtensions
    {
        /// <summary>
        /// All three methods share this set, so a token used by DebugOnce also silences a later
        /// WarnOnce or ErrorOnce with the same token; tokens are never removed.
        /// </summary>
        private static readonly HashSet<object> tokens = new HashSet<object>();

        #region DebugOnceExtension functions

        public static void DebugOnce(this Logger logger, LogMessageGenerator messageFunc, object token)
        {
            // Holding the lock across the check, the add and the log keeps two threads with the
            // same token from both logging.
            lock (tokens)
            {
                if (tokens.Contains(token))
                    return;

                tokens.Add(token);
                logger.Debug(messageFunc);
            }
        }
        
        public static void ErrorOnce(this Logger logger, LogMessageGenerator messageFunc, object token)
        {
            lock (tokens)
            {
                if (tokens.Contains(token))
                    return;

                tokens.Add(token);
                logger.Error(messageFunc);
            }
        }

        public static void WarnOnce(this Logger logger, LogMessageGenerator messageFunc, object token)
        {
            lock (tokens)
            {
                if (tokens.Contains(token))
                    return;

                tokens.Add(token);
                logger.Warn(messageFunc);
            }
        }

        #endregion
    }
}
