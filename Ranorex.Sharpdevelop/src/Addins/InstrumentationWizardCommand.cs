/*
 * Starts the instrumentation wizard in "select" mode. When solution settings name a file, that
 * path is passed in quotes under the "ss" argument.
 */
using ICSharpCode.Core;
using Ranorex.Controls;
using static Ranorex.Core.Configuration;
using System.Collections.Generic;
namespace Ranorex.Addins;

internal class InstrumentationWizardCommand : AbstractCommand
{
	public override void Run()
	{
		Dictionary<string, string> arguments = new Dictionary<string, string>();
		if (Ranorex.Core.Configuration.SolutionSettings.File.HasValue)
		{
			arguments["ss"] = "\"" + Ranorex.Core.Configuration.SolutionSettings.File.Value.Value + "\"";
		}
		ControlsUtil.StartRanorexInstrumentationWizard((System.Windows.Forms.Control)null, "select", arguments);
	}
}
