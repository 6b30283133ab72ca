/*
 * A design-time dialog view model whose constructor puts in a whitelisting view model filled with
 * sample lists.
 */
using Ranorex.Controls.Whitelisting.ViewModels;

namespace Ranorex.Controls.Whitelisting.DesignTimeViewModels
{
  internal class WhitelistingDialogViewModelDesignTime : WhitelistingDialogViewModel
  {
    public WhitelistingDialogViewModelDesignTime()
    {
      WhitelistingViewModel = new WhitelistingViewModelDesignTime();
    }
  }
}
