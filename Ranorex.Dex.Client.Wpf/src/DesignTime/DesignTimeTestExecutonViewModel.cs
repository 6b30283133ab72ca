/*
 * Reports a fixed idle test execution for the designer. Nothing runs, nothing is queued, and
 * progress sits at its minimum and is hidden. Playing is allowed, and one sample run configuration
 * is listed.
 */
using System.Collections.Generic;

using Ranorex.Common.Types;
using Ranorex.Dex.Client.Common.Mvvm;
using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Client.Panel.DesignTime
{
    internal class DesignTimeTestExecutonViewModel : ITestExecutionViewModel
    {
        public bool CanPlayTest
        {
            get { return true; }
        }

        public IAsyncCommand CommandQueueTestSuite
        {
            get { throw new System.NotImplementedException(); }
        }

        public IAsyncCommand CommandStopTestSuite
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// This auto-property has no initializer or setter, so it is always null.
        /// </summary>
        public IAsyncCommand CommandPauseResumeTestSuite { get; }

        public string DisplayMessage
        {
            get { return "TestExecutionDisplayMessage"; }
        }

        public bool IsExecuting
        {
            get { return false; }
        }

        public string PrepareMessage
        {
            get { return string.Empty; }
        }

        public Percentage PrepareProgress
        {
            // Percentage.Min, together with ShowProgress false and an empty PrepareMessage, shows
            // no preparation under way.
            get { return Percentage.Min; }
        }

        public int QueuedCount
        {
            get { return 0; }
        }

        public IEnumerable<Name> RunConfigs
        {
            // A new one-element list is built on each read.
            get { return new List<Name> { new Name("RuNCofigA") }; }
        }

        public bool ShowProgress
        {
            get { return false; }
        }

        public string RunHelpText
        {
            get { return "Some help"; }
        }

        public void Dispose()
        {
        }
    }
}
