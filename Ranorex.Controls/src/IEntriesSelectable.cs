/*
 * Contract for selecting entries by index and exposing the selected data entries plus a
 * selection-changed event.
 */
using System;

namespace Ranorex.Controls
{
  internal interface IEntriesSelectable
  {
    event EventHandler<EventArgs> SelectedEntriesChanged;

    SelectedData[] SelectedDataEntries
    {
      get;
    }

    void SelectItems(int[] indices);
  }
}
