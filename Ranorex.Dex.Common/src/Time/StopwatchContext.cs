using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Ranorex.Dex.Common.Time;

/// <summary>
/// Measures the time until it is disposed and then hands the elapsed milliseconds to each registered action.
/// </summary>
public sealed class StopwatchContext : IDisposable
{
    private readonly Stopwatch stopwatch = Stopwatch.StartNew();
    private readonly List<Action<long>> onDispose = new List<Action<long>>();

    public StopwatchContext(Action<long> onDispose)
    {
        this.onDispose.Add(onDispose);
    }

    public void MessageTimeMs(Action<long> action)
    {
        onDispose.Add(action);
    }

    public void Dispose()
    {
        stopwatch.Stop();
        onDispose.ForEach(a => a(stopwatch.ElapsedMilliseconds));
    }
}
