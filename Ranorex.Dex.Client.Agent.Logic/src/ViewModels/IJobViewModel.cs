/*
 * A single job's display row: a description, the text showing how long ago it was assigned, and a
 * stop command.
 */
using System.Windows.Input;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface IJobViewModel
    {
        string DisplayText { get; }
        string AssignedText { get; }
        ICommand CommandStopJob { get; }
    }
}
