namespace Ranorex.AgentExecutor
{
    /// <summary>
    /// Where the agent run reports to the user.
    /// </summary>
    internal interface IOutputWriter
    {
        void Write(string text);

        void WriteLight(string text);

        void WriteError(string text);
    }
}
