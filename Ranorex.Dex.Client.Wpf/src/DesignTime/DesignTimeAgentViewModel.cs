/*
 * Supplies fixed sample agent data for the designer through IAgentViewModel. The parameterless
 * constructor builds one sample agent, and the other constructor takes whatever AgentData it is
 * given. Title and Tags then read straight from that Data.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Components.Domain;

namespace Ranorex.Dex.Client.Panel.DesignTime
{
    internal sealed class DesignTimeAgentViewModel : IAgentViewModel
    {
        public DesignTimeAgentViewModel()
        {
            // PlainAgentData is filled in and converted with ToData(), so Data holds the AgentData
            // form that Title and Tags read.
            Data = new PlainAgentData
            {
                DisplayName = "Agent1",
                Id          = 1,
                Metadata    = new Dictionary<string, string>(),
                Name        = "SomePc0123",
                State       = AgentState.ExecutingTestSuite,
                StateDetail = "Agent StateDetail",
                Tags        = "Windows 10, WPF"
            }.ToData();
        }

        public DesignTimeAgentViewModel(AgentData d)
        {
            Data = d;
        }

        public IRemoteAgentApiErrorState ApiState
        {
            get { throw new System.NotImplementedException(); }
        }

        public ICommand CommandCloseUserInteraction
        {
            get { return null; }
        }

        /// <summary>
        /// Data has a public setter, so replacing it changes what Title and Tags return on their
        /// next read.
        /// </summary>
        public AgentData Data { get; set; }

        public string DetailedInformation
        {
            get { return "Metadata Information ..."; }
        }

        public string StateText
        {
            get { return "Executing blub"; }
        }

        public ITestExecutionViewModel TestExecution
        {
            // Each read returns a new DesignTimeTestExecutonViewModel, so two reads never give the
            // same instance.
            get { return new DesignTimeTestExecutonViewModel(); }
        }

        public IResultsViewModel TestResults
        {
            get { throw new System.NotImplementedException(); }
        }

        public string Title
        {
            // This dereferences Data.DisplayName, so Data must not be null; an agent built with
            // the second constructor and a null argument throws here.
            get { return Data.DisplayName.Value; }
        }

        public bool UserInteractionNeeded
        {
            get { return false; }
        }

        public string UserInteractionText
        {
            get { return string.Empty; }
        }

        public string Tags
        {
            get { return Data.Tags; }
        }

        public void Dispose()
        {
        }
    }
}
