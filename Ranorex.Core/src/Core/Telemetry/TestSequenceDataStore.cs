/*
 * Keeps the suite counts given at construction and one runtime store per started suite run.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Core.Telemetry
{
    internal class TestSequenceDataStore : ITestSequenceDataStore
    {
        public int TestSuitesExecutedInSequence { get; }
        public int TestSuitesAvailable { get; }

        public TestSequenceDataStore(int testSuitesExecutedInSequence, int testSuitesAvailable)
        {
            TestSuitesExecutedInSequence = testSuitesExecutedInSequence;
            TestSuitesAvailable = testSuitesAvailable;
        }

        public void AddNewTestSuiteRun() => Runs.Add(new RuntimeDataStore());
        public IList<ITestSuiteRuntimeDataStore> Runs { get; } = new List<ITestSuiteRuntimeDataStore>();
        /// <summary>
        /// The latest run; before the first AddNewTestSuiteRun this is a fresh discarding store, so
        /// data recorded then is dropped.
        /// </summary>
        public ITestSuiteRuntimeDataStore Current => Runs.LastOrDefault() ?? new NoRuntimeDataStore();
    }
}
