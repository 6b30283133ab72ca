/*
 * Moves process names between an Available list, built from running processes, and a Whitelisted
 * list that is loaded from configuration and saved back to it. Commands created in the constructor
 * move the selected items across, add an executable picked in a file dialog, add a batch of names,
 * clear the whitelist, or reload the running processes. After each change SortUpdateClearFocus
 * sorts both lists by name, optionally deselects everything, and refreshes command enablement and
 * the overlay. Membership checks use Contains and Except, so they depend on how ProcessViewModel
 * defines equality.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Win32;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Controls.Whitelisting.Interfaces;
using Ranorex.Controls.Whitelisting.Resources;
using Ranorex.Core.ProcessHandling;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Whitelisting.ViewModels
{
  internal class WhitelistingViewModel : ViewModel, IWhitelistingViewModel
  {
    private const string ExecutableFileFilter = "Executables (*.exe)|*.exe";
    private readonly IProcessLogic processLogic;
    private readonly IProcessConfigLogic processConfigLogic;
    private ProcessListViewModel whitelisted;
    private ProcessListViewModel available;

    public DelegateCommand AddFromFileBrowserCommand { get; }
    public DelegateCommand RemoveProcessFromWhitelistedCommand { get; }
    public DelegateCommand AddFromAvailableToWhitelistedCommand { get; }
    public DelegateCommand ReloadCommand { get; }
    public DelegateCommand ClearAllWhitelistedCommand { get; }
    public ICommand CommandAddBatch { get; }

    public ProcessListViewModel Available
    {
      get => available;
      set => this.SetProperty(ref available, value);
    }

    public ProcessListViewModel Whitelisted
    {
      get => whitelisted;
      set => this.SetProperty(ref whitelisted, value);
    }

    public WhitelistingViewModel(
      IProcessLogic processLogic,
      IProcessConfigLogic processConfigLogic)
    {
      // When SelectedProcesses is null, the comparison null > 0 is false, so the command stays
      // disabled. The lambdas read Whitelisted and Available only when queried, so the lists can
      // be created after the commands.
      RemoveProcessFromWhitelistedCommand = new DelegateCommand(ExecuteRemoveProcessFromSelectedCommand,
        () => Whitelisted.SelectedProcesses?.Count() > 0);
      AddFromAvailableToWhitelistedCommand = new DelegateCommand(ExecuteAddFromAvailableToWhitelistedCommand,
        () => Available.SelectedProcesses?.Count() > 0);
      AddFromFileBrowserCommand = new DelegateCommand(ExecuteAddFromFileBrowserCommand);
      ReloadCommand = new DelegateCommand(LoadAvailableProcessData);
      ClearAllWhitelistedCommand = new DelegateCommand(ExecuteClearAllSelectedCommand);
      // A null parameter disables the batch command.
      CommandAddBatch = new DelegateCommand<IEnumerable<string>>(
        AddBatch,
        p => p != null);

      // Each list gets a callback that refreshes the button and overlay states, plus an action
      // that runs the matching move command.
      Available = new ProcessListViewModel(ProcessListType.Available,
        new Opt<Action>(UpdateOverlayAndButtonStates),
        () => AddFromAvailableToWhitelistedCommand.Execute(null));

      Whitelisted = new ProcessListViewModel(ProcessListType.Whitelisted,
        new Opt<Action>(UpdateOverlayAndButtonStates),
        () => RemoveProcessFromWhitelistedCommand.Execute(null));
      // The logic dependencies must be stored before the loads below, because
      // LoadAvailableProcessData reads processLogic.
      this.processLogic = processLogic;
      this.processConfigLogic = processConfigLogic;
      // Whitelisted is loaded first because LoadAvailableProcessData removes from Available any
      // entry that is already whitelisted.
      Whitelisted.LoadWhitelistedProcessData(processConfigLogic);
      LoadAvailableProcessData();
      SortUpdateClearFocus();
    }

    public void SaveCurrentWhiteList()
    {
      // Only the names are saved, in the list's current sorted order.
      processConfigLogic.SaveWhitelistedProcessesToConfig(whitelisted.Processes.Select(p => p.ProcessName));
    }

    private void LoadAvailableProcessData()
    {
      // Creates a new view model for every running process, so any selection previously in
      // Available is lost.
      var allAvailableProcesses = processLogic.GetPrefilteredRunningProcessInfos()
        .Select(pi => new ProcessViewModel(pi))
        .ToList();
      // Each new item gets the refresh callback, so selection changes update the command states.
      allAvailableProcesses.ForAll(item => item.SetSelectionChangedAction(new Opt<Action>(UpdateOverlayAndButtonStates)));
      Available.Processes.Clear();
      // An item that equals a whitelisted entry is left out, so no process shows in both lists.
      Available.Processes.AddRange(allAvailableProcesses.Where(item => !Whitelisted.Processes.Contains(item)));
    }

    private void ExecuteClearAllSelectedCommand()
    {
      // Clearing an empty whitelist does nothing, not even a re-sort.
      if (!Whitelisted.Processes.Any())
      {
        return;
      }

      Available.Processes.AddRange(Whitelisted.Processes);
      Whitelisted.Processes.Clear();
      SortUpdateClearFocus(clearFocusRequested: true);
      // Available is rebuilt from running processes, so a cleared entry stays there only if it is
      // running.
      LoadAvailableProcessData();
    }

    private void ExecuteAddFromFileBrowserCommand()
    {
      try
      {
        var openFileDialog = new OpenFileDialog
        {
          CheckFileExists = true,
          Filter = ExecutableFileFilter,
          RestoreDirectory = true
        };
        // ShowDialog returns bool?, so both false and null, as when the user cancels, count as not
        // confirmed.
        if (openFileDialog.ShowDialog() != true)
        {
          return;
        }

        // Only the file name without its extension is kept, so C:\Tools\app.exe becomes "app".
        var process = new ProcessViewModel(System.IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName));
        if (Whitelisted.Processes.Contains(process))
        {
          System.Windows.MessageBox.Show(
            string.Format(WhitelistingLocalization.ProcessIsAlreadyInWhitelistInfo1A,
              WhitelistingLocalization.WhitelistedSideHeader));
          // This return, and the one on cancel, still run the finally block, which re-sorts and
          // reloads.
          return;
        }

        process.SetSelectionChangedAction(new Opt<Action>(UpdateOverlayAndButtonStates));
        Whitelisted.Processes.Add(process);
      }
      catch (Exception ex)
      {
        // The message shows the full exception text, including the stack trace.
        System.Windows.MessageBox.Show($"An error occurred while trying to manually add an application to the whitelist: {ex}");
      }
      finally
      {
        SortUpdateClearFocus(clearFocusRequested: true);
        LoadAvailableProcessData();
      }
    }

    private void ExecuteAddFromAvailableToWhitelistedCommand()
    {
      if (Available.SelectedProcesses == null)
      {
        return;
      }

      // This is a warning only; the move continues and the filter below skips the duplicates.
      if (Available.SelectedProcesses.Any(item => Whitelisted.Processes.Contains(item)))
      {
        System.Windows.MessageBox.Show(WhitelistingLocalization
          .ProcessAlreadyAddedMessageBoxContent);
      }

      Whitelisted.Processes.AddRange(Available.SelectedProcesses.Where(item =>
        !Whitelisted.Processes.Contains(item)));

      // Available is rebuilt without the moved items, so the same collection instance stays bound
      // to the view.
      var allAvailableProcesses = Available.Processes.ToList();
      allAvailableProcesses.RemoveAll(item => Available.SelectedProcesses.Contains(item));
      Available.Processes.Clear();
      Available.Processes.AddRange(allAvailableProcesses);
      SortUpdateClearFocus(clearFocusRequested: true);
    }

    private void ExecuteRemoveProcessFromSelectedCommand()
    {
      if (Whitelisted.SelectedProcesses == null)
      {
        return;
      }

      // Items go back to Available unless an equal item is already there, although the reload
      // below rebuilds Available in any case.
      Available.Processes.AddRange(Whitelisted.SelectedProcesses.Where(item => !Available.Processes.Contains(item)));

      var allSelectedProcesses = Whitelisted.Processes.ToList();
      allSelectedProcesses.RemoveAll(item => Whitelisted.SelectedProcesses.Contains(item));
      Whitelisted.Processes.Clear();
      Whitelisted.Processes.AddRange(allSelectedProcesses);
      SortUpdateClearFocus(clearFocusRequested: true);
      LoadAvailableProcessData();
    }

    private void SortUpdateClearFocus(bool clearFocusRequested = false)
    {
      // Icons are removed from the whitelisted entries on every refresh.
      Whitelisted.Processes.ForAll(item => { item.RemoveIcon(); });
      SortProcessCollection(Whitelisted.Processes);
      SortProcessCollection(Available.Processes);

      if (clearFocusRequested)
      {
        ClearSelection(Whitelisted.Processes);
        ClearSelection(Available.Processes);
      }

      UpdateOverlayAndButtonStates();
    }

    private void ClearSelection(ObservableCollection<ProcessViewModel> processes)
    {
      foreach (var process in processes)
      {
        // Only items that are selected are written to, which leaves unselected items untouched.
        if (process.IsSelected)
        {
          process.IsSelected = false;
        }
      }
    }

    private void UpdateOverlayAndButtonStates()
    {
      // Raising these makes the view query the canExecute lambdas from the constructor again.
      AddFromAvailableToWhitelistedCommand.RaiseCanExecuteChanged();
      RemoveProcessFromWhitelistedCommand.RaiseCanExecuteChanged();
      Whitelisted.UpdateOverlayVisibility();
    }

    private void SortProcessCollection(ObservableCollection<ProcessViewModel> collection)
    {
      if (collection == null)
      {
        return;
      }

      // Sorting clears the list and adds the items back in order, keeping the same
      // ObservableCollection. OrderBy is stable and uses the default comparer for the names.
      var list = collection.ToList();
      collection.Clear();
      collection.AddRange(list.OrderBy(item => item.ProcessName));
    }

    private void AddBatch(IEnumerable<string> processes)
    {
      processes.CheckNotNull(nameof(processes));

      // This Select is lazy, so the view models and their callbacks are created only when AddRange
      // enumerates the sequence.
      var parsedProcesses = processes.Select(
        processName =>
        {
          var process = new ProcessViewModel(processName);
          process.SetSelectionChangedAction(new Opt<Action>(UpdateOverlayAndButtonStates));
          return process;
        });

      // Except also removes duplicates within the batch itself. For example, with ["x", "x", "y"]
      // and "y" already whitelisted, only one "x" is added.
      Whitelisted.Processes.AddRange(parsedProcesses.Except(Whitelisted.Processes));

      // Unlike the other changes, a batch add leaves the current selections in place.
      SortUpdateClearFocus();
    }
  }
}
