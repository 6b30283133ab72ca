namespace Ranorex.Core.Testing
{
  /// <summary>Defines the run mode of data iterating containers in case of an error.</summary>
  public enum ErrorBehavior
	{
    /// <summary>Skip remaining test cases/smart folders and continue with next data source iteration.</summary>
    [EnumDisplayName("ErrorBehaviorContinueWithIteration")]
    ContinueNextIteration = 0,
    /// <summary>Skip all remaining test cases on the current level (sibling entries of the failed entry) and continue with next data source iteration.</summary>
    [EnumDisplayName("ErrorBehaviorContinueWithSibling")]
    ContinueParentIteration = 1,
    /// <summary>Skip remaining test cases/smart folders and exit data iteration (but continue with all upcoming test cases/smart folders without data iteration).</summary>
    [EnumDisplayName("ErrorBehaviorContinueWithParent")]
    ContinueParent = 2,
    /// <summary>Stop test case/root folder execution (no data iteration).</summary>
    [EnumDisplayName("ErrorBehaviorStop")]
    Stop = 3
	}
}
