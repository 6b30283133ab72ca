
/*
 * Main page contract: the agent display name, window, logon and session toggles, and commands to
 * change config, show files and show config. It is disposable, so its holder must dispose it.
 */
using System;
using System.Windows.Input;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface IAgentMainPageViewModel : IDisposable
    {
        string Title { get; }
        string AgentDisplayName { get; set; }
        bool AlwaysOnTop { get; set; }
        bool LaunchOnLogon { get; set; }
        bool KeepSessionConnected { get; set; }

        ICommand CommandChangeAgentConfig { get; }
        ICommand CommandShowFiles { get; }
        ICommand CommandShowConfig { get; }
    }
}
