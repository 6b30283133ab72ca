using System;

namespace Infralution.Licensing
{
    /// <summary>
    /// Interface for logger for Licensing
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// log an error
        /// </summary>
        void Error(Func<string> msgGenerator);
        /// <summary>
        /// log with error level and format
        /// </summary>
        void Error(string format, params object[] args);
        /// <summary>
        /// log with error level an include exception
        /// </summary>
        void ErrorException(string msg, Exception exc);
        /// <summary>
        /// log with fatal level
        /// </summary>
        void Fatal(Func<string> msgGenerator);
        /// <summary>
        /// log with debug level
        /// </summary>
        void Debug(string msg);
        /// <summary>
        /// log with debug level and format
        /// </summary>
        void Debug(string format, params object[] args);
        /// <summary>
        /// log with trace level
        /// </summary>
        void Trace(string msg);
        /// <summary>
        /// log with warning level
        /// </summary>
        void Warn(Func<string> msgGenerator);
        /// <summary>
        /// log with info level
        /// </summary>
        void Info(Func<string> msgGenerator);
    }
}
