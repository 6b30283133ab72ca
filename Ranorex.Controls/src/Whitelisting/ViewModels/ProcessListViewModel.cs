using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Controls.Whitelisting.Interfaces;
using Ranorex.Core.ProcessHandling;
using Ranorex.Core.ProcessHandling.DataTransferObjects;
using Ranorex.Mvvm;

namespace Ranorex.Controls.Whitelisting.ViewModels;

/// <summary>
/// Class that implements the ProcessListViewModel.
/// </summary>
internal class ProcessListViewModel : ViewModel, IProcessListViewModel
{
  private ProcessListType type;
  private bool isOverlayVisible;
  private readonly Opt<Action> updateControls;
  private readonly Action moveAction;

  /// <summary>
  /// Initializes a new instance of <see cref="ProcessListViewModel"/>.
  /// </summary>
  /// <param name="type">The type for the <see cref="ProcessListViewModel"/>.</param>
  /// <param name="updateControls"><see cref="Action"/> to update controls in the UI.</param>
  /// <param name="moveAction"><see cref="Action"/> to execute when the current item is moved.</param>
  public ProcessListViewModel(ProcessListType type, Opt<Action> updateControls, Action moveAction)
  {
    Type = type;
    Processes = new ObservableCollection<ProcessViewModel>();
    this.updateControls = updateControls;
    this.moveAction = moveAction;
  }

  protected ProcessListViewModel()
  { }

  /// <summary>
  /// The list of currently loaded processes.
  /// </summary>
  public ObservableCollection<ProcessViewModel> Processes { get; }

  /// <summary>
  /// The list of currently selected processes.
  /// </summary>
  public IEnumerable<ProcessViewModel> SelectedProcesses =>
    Processes.Where(item => item.IsSelected);

  /// <inheritdoc/>
  public ProcessListType Type
  {
    get => type;
    protected set => SetProperty(ref type, value);
  }

  /// <inheritdoc/>
  public bool IsOverlayVisible
  {
    get => isOverlayVisible;
    set => SetProperty(ref isOverlayVisible, value);
  }

  /// <inheritdoc/>
  public void UpdateOverlayVisibility()
  {
    IsOverlayVisible = !Processes.Any() && Type == ProcessListType.Whitelisted;
  }

  /// <inheritdoc/>
  public void LoadWhitelistedProcessData(IProcessConfigLogic processConfigLogic)
  {
    var whitelistedProcesses = processConfigLogic.GetWhitelistedProcessNames()
      .OrderBy(pn => pn)
      .Select(pn => new ProcessViewModel(pn))
      .ToList();

    whitelistedProcesses.ForAll(item => item.SetSelectionChangedAction(updateControls));

    Processes.Clear();
    Processes.AddRange(whitelistedProcesses);
    UpdateOverlayVisibility();
  }

  public void MoveCurrentItem()
  {
    moveAction.Invoke();
  }
}
