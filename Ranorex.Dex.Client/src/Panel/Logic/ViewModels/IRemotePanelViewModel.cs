/*
 * Disposable root panel view model exposing the add-agent and refresh commands.
 */
using System;
using System.Windows.Input;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IRemotePanelViewModel : IDisposable
    {
        ICommand CommandAddAgent { get; }
        ICommand CommandRefresh { get; }
    }
}
