/*
 * Menu command that opens the help through RxDocumentation.ShowHelp.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;

internal class ShowUserGuide: AbstractMenuCommand
{
	public override void Run()
	{
		RxDocumentation.ShowHelp();
	}
}
