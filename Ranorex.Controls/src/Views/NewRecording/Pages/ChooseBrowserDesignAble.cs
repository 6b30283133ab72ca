/*
 * Non-generic RanorexListView over BrowserItem, used as lvBrowser.
 */
using Ranorex.Controls.Components.Controls;

namespace Ranorex.Controls.Views.NewRecording.Pages
{
    internal class ChooseBrowserDesignAble : RanorexListView<BrowserItem>
    {
    }
}
