using System;
using System.Windows.Forms;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Tools.Properties;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Tools
{
    ///<summary>
    ///The rxrecorder application
    ///</summary>
    static class Program
    {
        // Call any one-time code only in the main entry - point here.
        // There may be calls for single form only, likewise in the constructor of RecorderForm
        static RecorderForm form;

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for OLE drag and drop and the clipboard,
        /// which this tool uses for dropped recordings and the generated-code fallback.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Ranorex.Controls.Utils.PrerequisiteChecker.CheckAsyncFeatureIsWorking();
            Ranorex.Bootstrapper.SetupCore().SetupControls();
            Util.SetAppUserModelId("Recorder", true);
            Ranorex.Libs.FeatureFlags.TryDefaultInitialization();

            Application.EnableVisualStyles();
            // Must run before the first window is created, because
            // SetCompatibleTextRenderingDefault throws once one exists. Keep both calls ahead of
            // RecorderForm.
            Application.SetCompatibleTextRenderingDefault(false);

            //Set SepChar to an illegal value ('X') to ensure that new data drivers have to specify the correct SepChar at the first try.
            //The default valid SepChar is '|'.
            typeof(ElementEngine).GetProperty("SepChar", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, 'X', null);
            Report.Setup(ReportLevel.Always, null, true);
            RanorexEnvironment.IsRanorexApplication = true;

            WinFormsThemeManager.SetupTheming();
            RxTelemetry.InitToolTelemetry(Core.Telemetry.LicenseType.None);

            form = new RecorderForm();
            Application.AddMessageFilter(new Ranorex.Controls.Utils.MouseWheelHoverFilter());
            Application.Run(form);
        }
    }
}
