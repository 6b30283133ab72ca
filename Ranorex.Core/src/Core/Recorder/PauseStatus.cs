/*
 * Three pause states; NotPaused is the default, and Pausing sits between it and Paused.
 */
namespace Ranorex.Core.Recorder
{
    public enum PauseStatus
    {
        NotPaused,
        Pausing,
        Paused
    };
}
