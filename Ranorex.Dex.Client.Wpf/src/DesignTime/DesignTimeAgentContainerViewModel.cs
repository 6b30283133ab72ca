/*
 * Supplies fixed sample values for the XAML designer: the parameterless constructor wraps a new
 * design-time agent view model, the name and URI are constants, the error and creating flags are
 * plain settable properties, and both error commands are null.
 */
using System;
using System.Windows.Input;
using Ranorex.Dex.Client.Panel.Logic.ViewModels;

namespace Ranorex.Dex.Client.Panel.DesignTime
{
  internal sealed class DesignTimeAgentContainerViewModel : IAgentContainerViewModel
  {
    public DesignTimeAgentContainerViewModel()
      : this(new DesignTimeAgentViewModel())
    {
    }

    /// <summary>
    /// Lets a designer sample wrap any agent view model instead of the default design-time one.
    /// </summary>
    public DesignTimeAgentContainerViewModel(IAgentViewModel v)
    {
      this.Agent = v;
    }

    public String DisplayName { get { return "AAAAAA"; } }
    public IAgentViewModel Agent { get; set; }
    public string ConnectionUri { get { return "http://someurl/api"; } }
    public string ErrorText { get; set; }
    public string ErrorDetail { get; set; }
    public bool InErrorState { get; set; }
    public bool IsCreating { get; set; }
    public bool CreateError { get { return false; } }
    public ICommand CommandErrorOk { get { return null; } }
    public ICommand CommandErrorDetails { get { return null; } }
  }
}
