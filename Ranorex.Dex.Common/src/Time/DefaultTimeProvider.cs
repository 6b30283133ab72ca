using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Dex.Common.Time;

/// <summary>
/// Time of the system clock; Now is given in UTC, so it is the same wherever the code runs.
/// </summary>
public sealed class DefaultTimeProvider : ITimeProvider
{
    public DateTime UtcNow => DateTime.UtcNow;

    public DateTimeOffset Now => DateTimeOffset.UtcNow;

    public Task Delay(TimeSpan dueTime, CancellationToken cancel) => Task.Delay(dueTime, cancel);
}
