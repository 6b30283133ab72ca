/*
 * Returns the service registered with the service locator. If none is registered, it returns a
 * fallback that does nothing, whose pause section never blocks and returns zero.
 */
using System;
using Ranorex.Core.Monitoring;
using Ranorex.Libs.LightInject;

namespace Ranorex.Core.Recorder
{
    internal static class PauseResumeServiceFactory
    {
        public static IPauseResumeService GetPauseResumeService()
        {
            var pauseResumeService = Ranorex.Libs.Services.Locator.TryGetInstance<IPauseResumeService>();
            return pauseResumeService ?? new NoPauseResumeService ();
        }

        private class NoPauseResumeService : IPauseResumeService
        {
            /// <summary>
            /// This is never assigned, so it keeps the enum's default value.
            /// </summary>
            public PauseStatus Status { get; }
            public void RequestPause()
            {
            }

            public TimeSpan EnterPauseSection()
            {
                return TimeSpan.Zero;
            }

            public void RequestResume()
            {
            }
        }
    }
}
