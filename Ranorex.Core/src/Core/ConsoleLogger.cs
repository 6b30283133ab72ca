using System;
using System.Collections.Generic;
using Ranorex.Libs;

namespace Ranorex.Core
{
    using DateTime = System.DateTime;
	/// <summary>
	/// Simple logger implementation, logging to the console (STDOUT).
	/// </summary>
	public class ConsoleLogger : IReportLogger
	{
		/// <summary>Pre-filtering is always true, because all report messages are logged to the console.</summary>
		public bool PreFilterMessages { get { return true; } }

		/// <summary>
		/// Called when the logger is about to be started.
		/// </summary>
		public void Start()
		{
			LogText( ReportLevel.Debug, "Logger", "Console logger starting.", true, null );
		}

		/// <summary>
		/// Called when the logger is about to be stopped.
		/// </summary>
		public void End()
		{
			LogText( ReportLevel.Debug, "Logger", "Console logger stopping.", true, null );
		}

		/// <summary>
		/// Called to log a text message.
		/// </summary>
		/// <param name="level">The message report level.</param>
		/// <param name="category">The message report category.</param>
		/// <param name="message">The message to log.</param>
		/// <param name="escape">True, if the message text should be escaped.</param>
		/// <param name="metaInfos"><see cref="IReportMetadata">Meta information</see> attached to a report action.</param>
		public void LogText( Ranorex.ReportLevel level,
							 string category,
							 string message,
							 bool escape,
							 System.Collections.Generic.IDictionary<string, string> metaInfos )
		{
			SetConsoleColor( level );
			const string template = "[{0}][{1, -7}][{2}]: {3}";

			Console.WriteLine( template,
				StringTools2.GetFormattedTimeStamp( DateTime.Now ),
				level,
				category,
				message );
			Console.ForegroundColor = ConsoleColor.Gray;
		}

		/// <summary>
		/// Called to log data.
		/// </summary>
		/// <param name="level">The message report level.</param>
		/// <param name="category">The message report category.</param>
		/// <param name="message">The message to log.</param>
		/// <param name="data">The data to log.</param>
		/// <param name="metaInfos"><see cref="IReportMetadata">Meta information</see> attached to a report action.</param>
		public void LogData( Ranorex.ReportLevel level,
							 string category,
							 string message,
							 object data,
							 System.Collections.Generic.IDictionary<string, string> metaInfos )
		{
			SetConsoleColor( level );
			const string template = "[{0}][{1, -7}][{2}]: {4}Data logged: {3}";
			
			Console.WriteLine( template,
				StringTools2.GetFormattedTimeStamp( DateTime.Now ),
				level,
				category,
				data != null ? data.GetType().ToString() : Report.NullString,
				message != null ? message + " " : string.Empty );
			Console.ForegroundColor = ConsoleColor.Gray;
		}

		/// <summary>
		/// Sets the console foreground color to the color corresponding to the report level.
		/// </summary>
		/// <param name="level"></param>
		private static void SetConsoleColor( ReportLevel level )
		{
			if( level == ReportLevel.Debug )
			{ Console.ForegroundColor = ConsoleColor.Gray; return; }
			else if( level == ReportLevel.Info )
			{ Console.ForegroundColor = ConsoleColor.White; return; }
			else if( level == ReportLevel.Warn )
			{ Console.ForegroundColor = ConsoleColor.Yellow; return; }
			else if( level == ReportLevel.Error )
			{ Console.ForegroundColor = ConsoleColor.Red; return; }
			else if( level == ReportLevel.Success )
			{ Console.ForegroundColor = ConsoleColor.Green; return; }
			else if( level == ReportLevel.Failure )
			{ Console.ForegroundColor = ConsoleColor.Magenta; return; }
			Console.ForegroundColor = ConsoleColor.White;
		}
	}
}
