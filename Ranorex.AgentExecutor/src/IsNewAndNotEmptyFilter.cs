namespace Ranorex.AgentExecutor
{
    /// <summary>
    /// Passes a message that is not empty and differs from the message passed before it.
    /// </summary>
    internal sealed class IsNewAndNotEmptyFilter : IMessageFilter
    {
        private string last;

        public bool Apply(string message)
        {
            if (string.IsNullOrWhiteSpace(message) || message == last)
            {
                return false;
            }

            last = message;
            return true;
        }
    }
}
