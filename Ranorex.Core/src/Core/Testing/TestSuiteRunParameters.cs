using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// holds the filename of the testsuite that should be executed
    /// </summary>
    public sealed class TestSuiteRunParameters
    {
        /// <summary>
        /// Get a collection of all available run parameters
        /// </summary>
        public Dictionary<string, string> Parameters { get; } = new();

        /// <summary>
        /// enables/disables start of test suite
        /// </summary>
        public bool Enabled
        {
            // Throws if the key is missing (possible with the dictionary constructor) or if the
            // stored text is not "True" or "False" in any casing.
            get { return bool.Parse(Parameters["Enabled"]); }
            // bool.ToString writes "True" or "False", which the getter's bool.Parse reads back.
            set { Parameters["Enabled"] = value.ToString(); }
        }

        /// <summary>
        /// path of the test suite to execute
        /// </summary>
        public string TestSuite
        {
            get { return Parameters["TestSuite"]; }
            set { Parameters["TestSuite"] = value; }
        }

        /// <summary>
        /// select run configuration to execute tests with
        /// </summary>
        public string RunConfig
        {
            get { return Parameters["RunConfig"]; }
            set { Parameters["RunConfig"] = value; }
        }

        /// <summary>
        /// Create a set of parameters for test suite execution.
        /// </summary>
        /// <param name="isEnabled">If set to <c>true</c>, execution of test suite is enabled.</param>
        /// <param name="testSuite">Path to test suite to execute.</param>
        /// <param name="runConfig">Run configuration name to execute.</param>
        public TestSuiteRunParameters(bool isEnabled, string testSuite, string runConfig)
        {
            // Setting through the properties means all three keys exist after this constructor.
            Enabled    = isEnabled;
            TestSuite   = testSuite;
            RunConfig  = runConfig;
        }

        /// <summary>
        /// Create a set of parameters for test suite execution
        /// </summary>
        /// <param name="parameters">Dictionary containing key-value-pairs with all
        /// available run parameters</param>
        public TestSuiteRunParameters(Dictionary<string, string> parameters)
        {
            parameters.CheckNotNullOrEmpty(nameof(parameters));
            // The caller's dictionary is kept as is, so later changes to it show up in Parameters
            // and ConstructParams.
            Parameters = parameters;
        }

        /// <summary>
        /// Construct a single string to use for execution
        /// </summary>
        public string ConstructParams()
        {
            IEnumerable<string> paramStrings = Parameters.Select((kvp) =>
            {
                // A key with an empty value becomes a bare switch. For example, Enabled "True" and
                // RunConfig "" give: /Enabled:"True" /RunConfig
                return String.IsNullOrEmpty(kvp.Value) ? $"/{kvp.Key}" : $"/{kvp.Key}:\"{kvp.Value}\"";
            });
            return string.Join(" ", paramStrings);
        }
    }
}
