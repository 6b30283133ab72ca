/*
 * Menu command that opens the fundamentals user guide PDF through RxDocumentation.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;

internal class ShowUserGuideFundamentals: AbstractMenuCommand
{
	public override void Run()
	{
		RxDocumentation.ShowRanorexUserGuide("Ranorex-Studio-Fundamentals.pdf");
	}
}
