using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;

namespace Ranorex.Dex.Common;

/// <summary>
/// Encapsulates an operation that can be paused
/// </summary>
public interface IPauseable
{
    /// <summary>
    /// Pauses the execution
    /// </summary>
    Opt<TestExeState> Pause();
    Opt<TestExeState> Resume();
}
