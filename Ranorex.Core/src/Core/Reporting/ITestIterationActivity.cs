using System;
using System.Collections.Generic;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Test TestIterationType
    /// </summary>
    public enum TestIterationType
    {
        /// <summary>
        /// A test case iteration
        /// </summary>
        TestCase,
        
        /// <summary>
        /// A test module iteration
        /// </summary>
        TestModule,
    }

        /// <summary>
    /// Interface for a report iteration activity
    /// </summary>
    /// <seealso cref="IActivity" />
    public interface ITestIterationActivity : IActivity
    {

        /// <summary>
        /// 0-Based index of the iteration
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Row of the data table used as input for the iteration.
        /// </summary>
        IDictionary<string, string> DataRow { get; }
    }
}
