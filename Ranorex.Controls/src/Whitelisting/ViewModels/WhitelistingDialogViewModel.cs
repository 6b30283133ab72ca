using Ranorex.Controls.Whitelisting.Interfaces;
using System;
using Ranorex.Common.Validation;
using Ranorex.Core.Utils.Help;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Whitelisting.ViewModels;

/// <summary>
/// Class that implements the WhitelistingDialogViewModel.
/// </summary>
internal class WhitelistingDialogViewModel : ViewModel, IWhitelistingDialogViewModel
{
  private WhitelistingViewModel whitelistingViewModel;

  /// <summary>
  /// Initializes a new instance of <see cref="WhitelistingDialogViewModel"/>.
  /// </summary>
  /// <param name="whitelistingViewModel">The instance of the <see cref="WhitelistingViewModel"/>.</param>
  /// <exception cref="PreconditionViolationException">Thrown
  /// if the param <paramref name="whitelistingViewModel"/> is null.</exception>
  public WhitelistingDialogViewModel(WhitelistingViewModel whitelistingViewModel)
  {
    whitelistingViewModel.CheckNotNull(nameof(whitelistingViewModel));

    WhitelistingViewModel = whitelistingViewModel;

    CancelCommand = new DelegateCommand(() =>
    {
      RequestClose?.Invoke(this, EventArgs.Empty);
    });

    ApplyCommand = new DelegateCommand(ExecuteApplyCommand);

    OpenUserGuideCommand = new DelegateCommand(() =>
    {
      HelpService.ShowOnlineHelp(HelpKeywords.RanorexWhitelist);
    });
  }

  protected WhitelistingDialogViewModel()
  { }

  /// <summary>
  /// Executes the apply command.
  /// </summary>
  private void ExecuteApplyCommand()
  {    
    whitelistingViewModel.SaveCurrentWhiteList();
    RequestClose?.Invoke(this, EventArgs.Empty);
  }

  /// <summary>
  /// The instance of <see cref="WhitelistingViewModel"/>.
  /// </summary>
  public WhitelistingViewModel WhitelistingViewModel
  {
    get => whitelistingViewModel;
    set => SetProperty(ref whitelistingViewModel, value);
  }

  /// <summary>
  /// The cancel command.
  /// </summary>
  public DelegateCommand CancelCommand { get; }

  /// <summary>
  /// The apply command.
  /// </summary>
  public DelegateCommand ApplyCommand { get; }

  /// <summary>
  /// Opens the Ranorex User Guide pages.
  /// </summary>
  public DelegateCommand OpenUserGuideCommand { get; }

  /// <summary>
  /// This event will be raised when the close of the window is demanded.
  /// </summary>
  public event EventHandler RequestClose;
}
