/*
 * Contract for a list entry that wraps one agent view model: its display name and connection URI,
 * an error state with text and details, creation flags, and commands to dismiss the error or show
 * its details.
 */
using System.Windows.Input;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IAgentContainerViewModel
    {
        IAgentViewModel Agent { get; }
        string DisplayName { get; }
        string ConnectionUri { get; }

        string ErrorText { get; }
        string ErrorDetail { get; }
        bool InErrorState { get; }

        bool IsCreating { get; }
        bool CreateError { get; }

        ICommand CommandErrorOk { get; }
        ICommand CommandErrorDetails { get; }
    }
}
