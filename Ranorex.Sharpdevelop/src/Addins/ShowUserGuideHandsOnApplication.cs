/*
 * Menu command that opens the hands-on application topics PDF through RxDocumentation.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;

internal class ShowUserGuideHandsOnApplication: AbstractMenuCommand
{
	public override void Run()
	{
		RxDocumentation.ShowRanorexUserGuide("Hands-on-Application-Topics.pdf");
	}
}
