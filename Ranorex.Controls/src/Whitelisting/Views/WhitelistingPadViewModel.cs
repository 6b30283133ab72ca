using System;
using System.Windows;
using Ranorex.Common.Extensions;
using Ranorex.Controls.Whitelisting.ViewModels;
using Ranorex.Core.ProcessHandling;
using Ranorex.Core.Utils.Help;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Whitelisting.Views;

/// <summary>
/// Class that implements the WhitelistingPadViewModel.
/// </summary>
internal class WhitelistingPadViewModel : ViewModel
{
  private ProcessListViewModel whitelistedProcessListPad;
  private readonly IProcessConfigLogic processConfigLogic;
  private readonly Window mainWindow;

  /// <summary>
  /// Initializes a new instance of <see cref="WhitelistingPadViewModel"/>.
  /// </summary>
  public WhitelistingPadViewModel(IProcessLogic processLogic, IProcessConfigLogic processConfigLogic, 
    Window mainWindow)
  {
    this.processConfigLogic = processConfigLogic;
    this.mainWindow = mainWindow;

    WhitelistedProcessListPad = new ProcessListViewModel(ProcessListType.Whitelisted, Common.Types.Opt<Action>.None, () => { });
    WhitelistedProcessListPad.LoadWhitelistedProcessData(this.processConfigLogic);
    WhitelistedProcessListPad.UpdateOverlayVisibility();

    OpenwhitelistingDialogCommand = new DelegateCommand(() =>
    {
      ExecuteOpenWhitelistingDialogCommand(processLogic, this.processConfigLogic);
    });

    OpenUserGuideCommand = new DelegateCommand(() =>
    {
      HelpService.ShowOnlineHelp(HelpKeywords.RanorexWhitelist);
    });
  }

  /// <summary>
  /// Updates the whitelisted process.
  /// </summary>
  public void Update()
  {
    if (WhitelistedProcessListPad == null) return;

    WhitelistedProcessListPad.LoadWhitelistedProcessData(processConfigLogic);
    WhitelistedProcessListPad.UpdateOverlayVisibility();
  }

  /// <summary>
  /// Executes DelegateCommand to open the whitelisting dialog.
  /// </summary>
  /// <param name="processLogic">The instance of the <see cref="IProcessLogic"/> which should be use for the processmanagement.</param>
  /// <param name="processConfigLogic">The instance of the <see cref="IProcessConfigLogic"/> which should be used for the security management.</param>
  private void ExecuteOpenWhitelistingDialogCommand(IProcessLogic processLogic, IProcessConfigLogic processConfigLogic)
  {
    new WhitelistingDialog(new WhitelistingDialogViewModel(
      new WhitelistingViewModel(processLogic, processConfigLogic)))
    {
      Owner = mainWindow
    }.ShowDialog();

    WhitelistedProcessListPad.LoadWhitelistedProcessData(processConfigLogic);
    WhitelistedProcessListPad.UpdateOverlayVisibility();
  }

  /// <summary>
  /// The open <see cref="WhitelistingDialog"/> command.
  /// </summary>
  public DelegateCommand OpenwhitelistingDialogCommand { get; }

  /// <summary>
  /// Opens the Ranorex User Guide pages.
  /// </summary>
  public DelegateCommand OpenUserGuideCommand { get; }

  /// <summary>
  /// The <see cref="ProcessListViewModel"/> list pad of whitelisted processes.
  /// </summary>
  public ProcessListViewModel WhitelistedProcessListPad
  {
    get => whitelistedProcessListPad;
    set => SetProperty(ref whitelistedProcessListPad, value);
  }
}
