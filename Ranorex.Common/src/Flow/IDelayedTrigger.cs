namespace Ranorex.Common.Flow
{
    /// <summary>
    /// Runs an action some time after the last signal.
    /// </summary>
    public interface IDelayedTrigger
    {
        void Signal();

        void Cancel();
    }
}
