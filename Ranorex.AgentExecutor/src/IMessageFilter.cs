namespace Ranorex.AgentExecutor
{
    /// <summary>
    /// Decides whether a log message is shown.
    /// </summary>
    internal interface IMessageFilter
    {
        bool Apply(string message);
    }
}
