// Stand-in of the IDE host's logging service (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it): prints to the console's error stream; trace output only when ICSHARPCODE_TRACE is set.
using System;

namespace ICSharpCode.Core
{
    public static class LoggingService
    {
        public static bool IsTraceEnabled { get; } = Environment.GetEnvironmentVariable("ICSHARPCODE_TRACE") != null;

        public static void Trace(object message)
        {
            if (IsTraceEnabled)
            {
                Write("TRACE", message, null);
            }
        }

        public static void DebugFormatted(string format, params object[] args) => Write("DEBUG", string.Format(format, args), null);

        public static void Info(object message) => Write("INFO", message, null);

        public static void Warn(object message) => Write("WARN", message, null);

        public static void Warn(object message, Exception exception) => Write("WARN", message, exception);

        public static void WarnFormatted(string format, params object[] args) => Write("WARN", string.Format(format, args), null);

        public static void Error(object message) => Write("ERROR", message, null);

        public static void Error(object message, Exception exception) => Write("ERROR", message, exception);

        public static void ErrorFormatted(string format, params object[] args) => Write("ERROR", string.Format(format, args), null);

        public static void Fatal(object message) => Write("FATAL", message, null);

        static void Write(string level, object message, Exception exception)
        {
            Console.Error.WriteLine(level + ": " + message + (exception == null ? "" : Environment.NewLine + exception));
        }
    }
}
