/*
 * Menu command that opens the online API documentation address with the shell's default handler.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;
using System.Diagnostics;

internal class ShowOnlineApiDoc: AbstractMenuCommand
{
	public override void Run()
	{
		Process.Start(new ProcessStartInfo("https://api-docs.example/en-US/") {UseShellExecute = true});
	}
}
