/*
 * Finds the test suite id used to tag telemetry for an activity, by walking up parent activities
 * to the nearest test suite activity.
 */
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Telemetry.Util;

internal static class TestSuiteActivityExtension
{
    public const string NoTestSuiteId = "NO_TS";

    public static string GetTestSuiteId(this ITestSuiteActivity a)
    {
        // Uses the current TestSuite's Id when there is one. Otherwise the id is built from the
        // activity's suite name, for example "Smoke_apicall", or "NO_TS_apicall" when there is no
        // name.
        return (TestSuite.Current as TestSuite)?.Id.ToString() ?? $"{a?.TestSuiteName ?? NoTestSuiteId}_apicall";
    }

    /// <summary>
    /// Returns "NO_TS" when no ancestor of the activity, including the activity itself, is a test
    /// suite activity.
    /// </summary>
    public static string GetTestSuiteId(this IActivity activity) => activity.GetTestSuiteActivity()?.GetTestSuiteId() ?? NoTestSuiteId;

    private static ITestSuiteActivity? GetTestSuiteActivity(this IActivity activity)
    {
        if (activity is ITestSuiteActivity testActivity)
        {
            return testActivity;
        }

        if (activity.Parent == null)
        {
            return null;
        }

        // Recurses through Parent until a test suite activity is found or the root is reached.
        return activity.Parent.GetTestSuiteActivity();
    }
}
