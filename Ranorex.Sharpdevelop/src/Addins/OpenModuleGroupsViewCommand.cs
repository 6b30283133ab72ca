/*
 * Opens the first module groups table file in the list. It does nothing when the list is empty.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	class OpenModuleGroupsViewCommand : AbstractMenuCommand {
		public override void Run() {
			var fileNames = RxTestingUtil.ModuleGroupTableFileNames;
			if(0 < fileNames.Count) {
				FileService.OpenFile(fileNames[0], true);
			}
		}
	}
}
