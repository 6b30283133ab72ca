/*
 * Gives the designer one agent container in its creating state, with sample error texts already
 * set but InErrorState false. The parameterless constructor wraps a new sample agent, and the
 * other constructor wraps any IAgentViewModel.
 */
using System.Windows.Input;

using Ranorex.Dex.Client.Panel.Logic.ViewModels;

namespace Ranorex.Dex.Client.Panel.DesignTime
{
    internal sealed class DesignTimeAgetnErrorContainerViewModel : IAgentContainerViewModel
    {
        public DesignTimeAgetnErrorContainerViewModel()
            : this(new DesignTimeAgentViewModel())
        {
        }

        public DesignTimeAgetnErrorContainerViewModel(IAgentViewModel v)
        {
            Agent = v;
            // IsCreating true and InErrorState false select the creating state. ErrorText,
            // ErrorDetail and InErrorState are settable, so the error state can be shown without
            // another constructor.
            IsCreating = true;
            InErrorState = false;

            ErrorText = "Some Error message which is a bit longer then expected....";
            ErrorDetail = "Some detail message about the error...";
        }

        public IAgentViewModel Agent { get; set; }

        public string ConnectionUri
        {
            get { return "http://someurl/api"; }
        }

        public string ErrorText { get; set; }

        public string ErrorDetail { get; set; }

        public bool InErrorState { get; set; }

        public bool IsCreating { get; set; }

        public bool CreateError
        {
            get { return false; }
        }

        /// <summary>
        /// Both error commands are null, so buttons bound to them have no command to run.
        /// </summary>
        public ICommand CommandErrorOk
        {
            get { return null; }
        }

        public ICommand CommandErrorDetails
        {
            get { return null; }
        }

        public string DisplayName
        {
            get { return "DisplayName"; }
        }
    }
}
