/*
 * Do-nothing sequence store: both counts stay zero, AddNewTestSuiteRun records nothing, Runs stays
 * empty and Current is a store that drops everything.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Telemetry
{
    internal class NoTestSequenceDataStore : ITestSequenceDataStore
    {
        public int TestSuitesExecutedInSequence { get; }

        public int TestSuitesAvailable { get; }

        public void AddNewTestSuiteRun() { }

        public IList<ITestSuiteRuntimeDataStore> Runs { get; } = new List<ITestSuiteRuntimeDataStore>();
        public ITestSuiteRuntimeDataStore Current { get; } = new NoRuntimeDataStore();
    }
}
