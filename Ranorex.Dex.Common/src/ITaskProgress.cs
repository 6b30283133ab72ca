using System;

namespace Ranorex.Dex.Common;

/// <summary>
/// Defines a provider for progress updates.
/// </summary>
public interface ITaskProgress<in T>
{
    void Report(T value);
    void ReportError(string msg, Exception e);
}
