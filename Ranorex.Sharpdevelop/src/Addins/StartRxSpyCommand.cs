/*
 * Shows the Spy main view; if it is already visible, its path editor's data provider is cleared
 * first.
 */
using ICSharpCode.Core;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	/// <summary>
	/// Starts Ranorex Spy.
	/// </summary>
	public class StartRxSpyCommand : AbstractCommand
	{
		/// <inheritdoc />
		public override void Run()
		{
			if (SpyService.MainViewVisible)
			{
				SpyForm mainView = SpyService.GetMainView();
				if (mainView.RxPathEditor != null)
				{
					mainView.RxPathEditor.DataProvider = null;
				}
			}
			SpyService.ShowMainView();
		}
	}
}
