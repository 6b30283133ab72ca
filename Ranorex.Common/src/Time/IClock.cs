namespace Ranorex.Common.Time
{
    /// <summary>
    /// Gives the current time.
    /// </summary>
    public interface IClock
    {
        System.DateTime LocalNow { get; }

        System.DateTime UtcNow { get; }
    }
}
