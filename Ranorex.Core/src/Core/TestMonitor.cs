using System;
using System.Windows.Forms;
using Ranorex.Core.Testing;
using Ranorex.Core.Recorder;

namespace Ranorex.Core
{
    /// <summary>
    /// Represents a message to the TestMonitor UI
    /// </summary>
    public class TestExeState
    {
        /// <summary>
        /// Gets or sets the key that aborts the test run.
        /// </summary>
        /// <value>The abort key.</value>
        public Keys AbortKey { get; set; }
        /// <summary>
        /// Gets or sets the key that pauses/resumes the test run.
        /// </summary>
        /// <value>The pause key.</value>
        public Keys PauseKey { get; set; }
        /// <summary>
        /// Gets or sets the module identifier.
        /// </summary>
        /// <value>The module identifier.</value>
        public string ModuleId { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the item text.
        /// </summary>
        /// <value>The item text.</value>
        public string ItemText { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the name of the module.
        /// </summary>
        /// <value>The name of the module.</value>
        public string ModuleName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets name of the run configuration.
        /// </summary>
        /// <value>The name of the run configuration</value>
        public string RunConfigName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>The timeout.</value>
        public TimeSpan Timeout { get; set; } = TimeSpan.Zero;
        /// <summary>
        /// Gets or sets the total success count.
        /// </summary>
        /// <value>The total success count.</value>
        public int TotalSuccessCount { get; set; }
        /// <summary>
        /// Gets or sets the total fail count.
        /// </summary>
        /// <value>The total fail count.</value>
        public int TotalFailCount { get; set; }
        /// <summary>
        /// Gets or sets the total ignore count.
        /// </summary>
        /// <value>The total ignore count.</value>
        public int TotalIgnoreCount { get; set; }
        /// <summary>
        /// Gets or sets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public TestSuiteProgress Progress { get; set; } = new TestSuiteProgress();
        /// <summary>
        /// Gets or sets the pause status.
        /// </summary>
        /// <value>The pause status.</value>
        public PauseStatus PauseStatus { get; set; }
        /// <summary>
        /// Gets or sets the name of the parent test case.
        /// </summary>
        /// <value>The name of the parent test case.</value>
        public string ParentTestCaseName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the name of the test suite.
        /// </summary>
        /// <value>The name of the test suite.</value>
        public string TestSuiteName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Represents the test progress
    /// </summary>
    public class TestSuiteProgress
    {
        /// <summary>
        /// Gets or sets the processed test case count.
        /// </summary>
        /// <value>The processed test case count.</value>
        public int ProcessedTestCaseCount { get; set; }
        /// <summary>
        /// Gets or sets the total test case count.
        /// </summary>
        /// <value>The total test case count.</value>
        public int TotalTestCaseCount { get; set; }
    }

    /// <summary>
    /// User settings for the test monitor.
    /// </summary>
    public class TestMonitorUserSettings
    {
        /// <summary>
        /// Gets or sets the progress opacity.
        /// </summary>
        /// <value>The progress opacity.</value>
        public double ProgressOpacity { get; set; }
        /// <summary>
        /// Gets or sets the position X.
        /// </summary>
        /// <value>The position X.</value>
        public double PositionX { get; set; }
        /// <summary>
        /// Gets or sets the position Y.
        /// </summary>
        /// <value>The position Y.</value>
        public double PositionY { get; set; }
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public double Width { get; set; }
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public double Height { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the bounds were set.
        /// </summary>
        /// <value>If set to <c>true</c>, the bounds were set, otherwise <c>false</c>.</value>
        public bool BoundsSet { get; set; }
    }
}
