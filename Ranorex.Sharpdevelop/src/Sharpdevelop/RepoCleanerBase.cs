using System.Collections.Generic;
using System.Windows.Forms;
using Ranorex.Core.Repository;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Controls;

namespace Ranorex.Sharpdevelop
{
  public abstract class RepoCleanerBase
  {
    protected readonly ElementRepository repoToClean;

    protected RepoCleanerBase(ElementRepository repoToClean)
    {
      this.repoToClean = repoToClean;
    }

    protected bool ShowResultsAndClean(
      Dictionary<RepositoryEntry, bool> visibleEntries,
      List<string> visibleScreenShots)
    {
      // check if any entry is visible (valid) - except for the root FOLDER. Root folder is also an element, but not a real RepoItem.
      if (visibleEntries.Count > 0)
      {
        var selectorForm = new RepositoryMultiSelectorForm(visibleEntries, visibleScreenShots, repoToClean);
        if (selectorForm.ShowDialog(WorkbenchSingleton.MainWin32Window) == DialogResult.OK)
        {
          List<RepositoryEntry> entriesToRemove;
          IDictionary<RepositoryEntry, List<string>> screenShotsToRemove;
          selectorForm.GetItemsToRemove(out entriesToRemove, out screenShotsToRemove);

          // FIRST delete the screenshots!!! (only needed for item elements)
          foreach (var screenShotListPair in screenShotsToRemove)
          {
            var itemElement = screenShotListPair.Key;
            foreach (var screenShotID in screenShotListPair.Value)
            {
              itemElement.RemoveImage(screenShotID);
            }
          }

          // THEN if these have been deleted, we can delete the whole item completely.
          foreach (var deleteEntry in entriesToRemove)
          {
            deleteEntry.ParentFolder.RemoveChild(deleteEntry);
          }


          // if any item was removed then return true.
          bool changed = entriesToRemove.Count > 0 || screenShotsToRemove.Count > 0;
          return changed;
        }
      }
      else
      {
        MessageService.ShowMessage("${res:Ranorex.Sharpdevelop.RepositoryCleaner.NoUnusedItemsFound}",
                                   StringParser.Parse("${res:Ranorex.Sharpdevelop.RepositoryCleaner.CleanUpLabel}"));
      }
      return false;
    }
  }
}
