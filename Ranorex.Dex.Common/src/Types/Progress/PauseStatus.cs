namespace Ranorex.Dex.Common.Types.Progress;

/// <summary>
/// What's the pause status of the last execution?
/// </summary>
public enum PauseStatus {

    NotPaused,
    Pausing,
    Paused
}
