namespace Ranorex.Dex.Common;

/// <summary>
/// Encapsulates an operation that can be cancelled
/// </summary>
public interface ICancelable
{
    /// <summary>
    /// Cancels this operation
    /// </summary>
    void Cancel();
}
