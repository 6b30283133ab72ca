using Ranorex;

using System;
using System.Collections.Generic;

namespace Ranorex.Core.Recorder
{
	/// <summary>Interface for a replay runner</summary>
	public interface IReplayRunner
	{
        string Platform { get; set; }
        string CompilerVersion { get; set; }

        string LogFileName { get; }

        string ErrorMessage { get; }

		/// <summary>Code generation language for compilation</summary>
		CodeGenLanguage Language { get; set; }
        
		/// <summary>Reporting level</summary>
		ReportLevel? ReportLevel { get; set; }

		/// <summary>Event handler raised before replay starts</summary>
		event EventHandler ReplayStarted;
		/// <summary>Event handler raised after replay stops</summary>
		event EventHandler<ReplayStoppedEventArgs> ReplayStopped;

		void Run(IList<int> indices, IList<string> additionalSourceFilenames, bool ignoreLoop);

		/// <summary>Aborts the runner</summary>
		void Abort();
	}
}
