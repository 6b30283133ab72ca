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

    /// <summary>
    /// Calls with a result and arguments, as run on another thread by an invoker.
    /// </summary>
    public delegate TRes CallFunc<TRes, T1>(T1 a1);

    public delegate TRes CallFunc<TRes, T1, T2>(T1 a1, T2 a2);

    public delegate TRes CallFunc<TRes, T1, T2, T3>(T1 a1, T2 a2, T3 a3);

    public delegate TRes CallFunc<TRes, T1, T2, T3, T4>(T1 a1, T2 a2, T3 a3, T4 a4);

    public delegate TRes CallFunc<TRes, T1, T2, T3, T4, T5>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5);
}
