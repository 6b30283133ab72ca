/*
 * Menu command that opens the system details user guide PDF through RxDocumentation.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;

internal class ShowUserGuideSystemDetails: AbstractMenuCommand
{
	public override void Run()
	{
		RxDocumentation.ShowRanorexUserGuide("Ranorex-Studio-System-Details.pdf");
	}
}
