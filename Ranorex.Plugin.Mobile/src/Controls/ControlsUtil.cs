/*
 * Starts the instrumentation wizard for a page and shows an error message box if it cannot be
 * started. Before the start, the path of the current solution settings file, if there is one, is
 * added in double quotes to the property dictionary under the key "ss". The overload without a
 * process parameter forwards to the full one and discards the returned Process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Mobile.Controls
{
	internal static class ControlsUtil
	{
		public static void StartRanorexInstrumentationWizard(string pageName, IDictionary<string, string> props)
		{
			Process p;
			StartRanorexInstrumentationWizard(pageName, props, out p);
		}

		public static void StartRanorexInstrumentationWizard(string pageName, IDictionary<string, string> props, out Process p)
		{
			//add solution settings file to props
			if (SolutionSettings.File.HasValue)
				props["ss"] = "\"" + SolutionSettings.File.Value.Value + "\"";

			// The props dictionary is changed in place, so the caller's dictionary still holds the
			// "ss" entry after this call, whether or not the start succeeds.
			if (!Util.StartRanorexInstrumentationWizard(pageName, props, out p))
			{
				MessageBox.Show("Ranorex Instrumentation wizard could not be started." + Environment.NewLine +
				                "This can happen if you chose 'No' at the previously shown UAC dialog, or the 'Ranorex.InstrumentationWizard.exe' could not be found",
				                "Failed to start Ranorex Instrumentation Wizard.",
				                MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
