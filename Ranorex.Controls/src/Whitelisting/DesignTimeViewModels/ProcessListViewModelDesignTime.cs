/*
 * Supplies two prefilled process-list view models for design-time previews. One holds two sample
 * processes and hides the overlay. The other has no processes and shows the overlay.
 */
using Ranorex.Controls.Whitelisting.ViewModels;
using System.Collections.Generic;
using Ranorex.Common.Extensions;

namespace Ranorex.Controls.Whitelisting.DesignTimeViewModels
{
  internal class ProcessListViewModelDesignTime : ProcessListViewModel
  {
    public ProcessListViewModelDesignTime()
    {
      var collection = new List<ProcessViewModel>
      {
        new ProcessViewModel("MyProcess_1"),
        new ProcessViewModel("MyProcess_2", true),
      };

      // AddRange appends to the Processes collection that the base class already holds.
      Processes.AddRange(collection);
      Type = ProcessListType.Whitelisted;
      IsOverlayVisible = false;
    }
  }

  internal class EmptyProcessListViewModelDesignTime : ProcessListViewModel
  {
    public EmptyProcessListViewModelDesignTime()
    {
      Type = ProcessListType.Whitelisted;
      // An empty list is paired here with a visible overlay.
      IsOverlayVisible = true;
    }
  }
}
