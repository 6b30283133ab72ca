using System;

namespace Ranorex.Core.Recorder
{
	internal interface IPauseResumeService
	{
        PauseStatus Status { get; }

		void RequestPause();

        /// <summary>
        /// Notify the session monitor that
        /// we have started a section in which we want to pause execution.
        /// </summary>
        /// <returns>the amount of time that elapsed until the section began.</returns>
        TimeSpan EnterPauseSection();

		void RequestResume();
	}
}
