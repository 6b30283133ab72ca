/*
 * Menu command that opens the interfaces and connectivity PDF through RxDocumentation.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;

internal class ShowUserGuideInterfacesAndConnectivity: AbstractMenuCommand
{
	public override void Run()
	{
		RxDocumentation.ShowRanorexUserGuide("Interfaces-and-connectivity.pdf");
	}
}
