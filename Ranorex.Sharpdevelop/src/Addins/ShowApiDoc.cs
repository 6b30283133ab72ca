/*
 * Menu command that shows the Ranorex API documentation through RxDocumentation.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;

internal class ShowApiDoc: AbstractMenuCommand
{
	public override void Run()
	{
		RxDocumentation.ShowRanorexApi();
	}
}
