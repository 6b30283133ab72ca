/*
 * A design-time pad view model that passes null for all three base arguments and shows an empty
 * whitelisted list.
 */
using Ranorex.Controls.Whitelisting.Views;

namespace Ranorex.Controls.Whitelisting.DesignTimeViewModels
{
  internal class WhitelistingPadViewModelDesignTime : WhitelistingPadViewModel
  {
    public WhitelistingPadViewModelDesignTime() : base(null, null, null)
    {
      WhitelistedProcessListPad = new EmptyProcessListViewModelDesignTime();
    }
  }
}
