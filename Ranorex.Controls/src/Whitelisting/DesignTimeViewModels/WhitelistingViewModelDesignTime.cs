/*
 * A design-time whitelisting view model that passes null for both logic dependencies, then
 * replaces both lists with sample-filled ones.
 */
using Ranorex.Controls.Whitelisting.ViewModels;

namespace Ranorex.Controls.Whitelisting.DesignTimeViewModels
{
  internal class WhitelistingViewModelDesignTime : WhitelistingViewModel
  {
    public WhitelistingViewModelDesignTime()
      : base(null,null)
    {
      Available = new ProcessListViewModelDesignTime();
      Whitelisted = new ProcessListViewModelDesignTime();
    }
  }
}
