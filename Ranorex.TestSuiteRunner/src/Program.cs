/*
 * Starts the test suite runner. It prepares the core and controls libraries, feature flags, visual
 * styles, theming and tool telemetry, then runs a single TestSuiteForm on the STA UI thread with a
 * mouse-wheel message filter installed.
 */
using System;
using System.Windows.Forms;

using NLog;

using Ranorex.Common.Types;
using Ranorex.Controls;
using Ranorex.Controls.Dialogs.Models.ChooseTestExecutable;
using Ranorex.Controls.Telemetry;
using Ranorex.Controls.Utils;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Core.Telemetry;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Core.Reporting;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Linq;
using Ranorex.Tools.Properties;

namespace Ranorex.Tools
{
	static class Program
	{
		static TestSuiteForm form;

		[STAThread]
		static void Main()
		{
			PrerequisiteChecker.CheckAsyncFeatureIsWorking();
			Bootstrapper.SetupCore().SetupControls();

			Ranorex.Core.Util.SetAppUserModelId("TestSuiteRunner", true);

			FeatureFlags.TryDefaultInitialization();

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			RanorexEnvironment.IsRanorexApplication = true;

			WinFormsThemeManager.SetupTheming();
			RxTelemetry.InitToolTelemetry(Ranorex.Core.Telemetry.LicenseType.Default);

			// The form is kept in a static field, and its message loop runs until the form closes;
			// the filter is added before Run so it sees that loop's messages from the start.
			form = new TestSuiteForm();
			Application.AddMessageFilter(new MouseWheelHoverFilter());
			Application.Run(form);
		}
	}
}
