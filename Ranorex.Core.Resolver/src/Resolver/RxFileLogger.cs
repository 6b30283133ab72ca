/*
 * Writes timestamped INFO and ERROR lines to a text file, flushing after each line. SetupLogging
 * must run first; a null path, or a listener that fails to open, leaves logging off, and each
 * trace method then returns at once.
 */
using System.Diagnostics;

namespace Ranorex.Core.Resolver
{
	sealed class RxFileLogger: System.IDisposable
	{
		internal delegate TResult Func<out TResult>();

		internal string LogFile { get; private set; }
		bool loggingEnabled;
		TraceListener logger;

		public void Dispose()
		{
			logger?.Dispose();
		}

		internal void SetupLogging(string logFile)
		{
			LogFile = logFile;
			loggingEnabled = LogFile != null;
			if (!loggingEnabled)
				return;

			try
			{
				logger = new TextWriterTraceListener(LogFile);
			}
			catch
			{
				LogFile = null;
				loggingEnabled = false;
			}
		}

		internal void TraceError(string message)
		{
			if (!loggingEnabled)
				return;

			TraceMessage("ERROR", message);
		}

		internal void TraceInfo(string message)
		{
			if (!loggingEnabled)
				return;

			TraceMessage("INFO", message);
		}

		/// <summary>
		/// The message delegate is invoked only when logging is on, so costly text is never built
		/// otherwise.
		/// </summary>
		internal void TraceError(Func<string> message)
		{
			if (!loggingEnabled)
				return;

			TraceError(message());
		}

		internal void TraceInfo(Func<string> message)
		{
			if (!loggingEnabled)
				return;

			TraceInfo(message());
		}

		void TraceMessage(string level, string message)
		{
			// Line format is "<local time> - LEVEL: message".
			logger.WriteLine(System.DateTime.Now + " - " + level + ": " + message);
			logger.Flush();
		}
	}
}
