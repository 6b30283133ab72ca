/*
 * Menu command that opens the advanced user guide PDF through RxDocumentation.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;

internal class ShowUserGuideAdvanced: AbstractMenuCommand
{
	public override void Run()
	{
		RxDocumentation.ShowRanorexUserGuide("Ranorex-Studio-Advanced.pdf");
	}
}
