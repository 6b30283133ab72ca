namespace Ranorex.Dex.Common.Dto;

/// <summary>
/// The current JobState of the jobs.
/// </summary>
public enum JobState {

    Queued,
    Executing,
    Executed,
    Canceled

}
