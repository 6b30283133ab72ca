namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// Status message shown for an agent.
    /// </summary>
    public sealed class StatusViewModel : ViewModel
    {
        public enum StatusType
        {
            Info,
            Warning,
            Error
        }
    }
}
