using System;
using System.Collections.Generic;

namespace Ranorex.Core.Reporting
{
    using DateTime = System.DateTime;
  /// <summary>Interface that describes an activity (e.g. module or smart folder start).</summary>
  public interface IActivity
	{
		/// <summary>Start time of activity.</summary>
		DateTime BeginTime { get; }
		/// <summary>End time of activity (<code>null</code> if activity is still running).</summary>
		DateTime? EndTime { get; }
		/// <summary>Child report items e.g. steps (list of items that are children of this activity).</summary>
		IList<IReportItem> Children { get; }
		/// <summary>Dictionary with custom properties.</summary>
		IDictionary<string, string> CustomProperties { get; }
		/// <summary>String describing activity details.</summary>
		string DetailMessage { get; }
		/// <summary>Time elapsed from start to now (if finished <code>EndTime - BeginTime</code>).</summary>
		Duration ElapsedTime { get; }
		/// <summary>String describing error message.</summary>
		string ErrorMessage { get; }
		/// <summary>Flag that indicates, if activity has reached its timeout.</summary>
		bool HasTimedOut { get; }
		/// <summary>Flag that indicates, if activity is still running.</summary>
		bool IsActive { get; }
		/// <summary>Parent activity.</summary>
		IActivity Parent { get; }
		/// <summary>Status of activity (<see cref="ActivityStatus"/>)</summary>
		ActivityStatus Status { get; }
		/// <summary>Timeout of activity (<code>Duration.Infinity</code> if no timeout set).</summary>
		Duration Timeout { get; }
    /// <summary>Total duration of the activity.</summary>
    int TotalDuration { get; }
    /// <summary>Total count of errors of child activities + own errors of activity.</summary>
    int TotalErrorCount { get; }
    /// <summary>Total count of warnings of child activities + own warnings of activity.</summary>
    int TotalWarningCount { get; }
    /// <summary>Total count of blocked test cases (excluding maintenance mode).</summary>
    int TotalBlockedTestCaseCount { get; }
    /// <summary>Total count of failed test cases (excluding maintenance mode).</summary>
    int TotalFailedTestCaseCount { get; }
    /// <summary>Total count of successful test cases (excluding maintenance mode).</summary>
    int TotalSuccessTestCaseCount { get; }
    /// <summary>Total count of blocked activities.</summary>
    int TotalBlockedCount { get; }
    /// <summary>Total count of failed activities.</summary>
    int TotalFailedCount { get; }
    /// <summary>Total count of successful activities.</summary>
    int TotalSuccessCount { get; }
    /// <summary>Total count of activities within maintenance mode.</summary>
    int TotalChildMaintenanceModeCount { get; }
    /// <summary>Total count of child blocked activities.</summary>
    int ChildBlockedCount { get; }
    /// <summary>Total count of child failed activities.</summary>
    int ChildFailedCount { get; }
    /// <summary>Total count of child successful activities.</summary>
    int ChildSuccessCount { get; }
  }
}
