/*
 * Implements ILogger by discarding every message and exception, so nothing is written anywhere.
 */
using System;

namespace Ranorex.Rox.Client
{
    public class DebugLogger : ILogger
    {
        public void Log(LogLevel level, string message)
        {
        }

        public void Log(LogLevel level, Exception exc, string message)
        {
        }
    }
}
