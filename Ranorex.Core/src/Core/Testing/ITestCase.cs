using System;
using System.Collections.Generic;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Testing
{
	/// <summary>
	/// A generic interface for test cases
	/// </summary>
	public interface ITestCase
	{
        /// <summary>
        /// Any user defined name that was specified for the test case
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The test iteration specific data context
        /// </summary>
        DataContext DataContext { get; }

        #region Results
        /// <summary>
        /// The aggregated test case status after test execution
        /// </summary>
        ActivityStatus Status { get; }

        /// <summary>
        /// The parameters of the test case
        /// </summary>
        IDictionary<string,string> Parameters { get; }


        /// <summary>
        /// If any warnings occurred in this test case
        /// </summary>
        bool HasWarnings { get; }
        #endregion

        /// <summary>
        /// The Range of the data context that this test case should use.
        /// </summary>
        DataRange DataRange { get; }

        /// <summary>
        /// Specifies, whether the current iteration is executed or not when debugging a test module.
        /// </summary>
        bool Checked { get; set; }
	}
}
