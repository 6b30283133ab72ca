namespace Ranorex.Core.Invoker
{
    /// <summary>
    /// Call without a result, as passed to <see cref="IpcRemotingService.TryInvoke(CallFunc)"/>.
    /// </summary>
    public delegate void CallFunc();

    /// <summary>
    /// Call with a result, as passed to IpcRemotingService.TryInvoke.
    /// </summary>
    public delegate TRes CallFunc<TRes>();
}
