/*
 * Starts the Spy tool: configures core services, rendering, reporting, theming, telemetry and the
 * SAP bridge, runs SpyForm until it closes, then tears down.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Ranorex;
using Ranorex.Core;
using Ranorex.Controls;
using Microsoft.Win32;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core.Telemetry;
using Ranorex.Core.Utils;
using Ranorex.Controls.Utils;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;

namespace Ranorex.Tools
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            PrerequisiteChecker.CheckAsyncFeatureIsWorking();
            Bootstrapper.SetupCore().SetupControls();
            Util.SetAppUserModelId("Spy");
            FeatureFlags.TryDefaultInitialization();
            // Must precede creating any window; SetCompatibleTextRenderingDefault throws once one
            // exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Sets the non-public static ElementEngine.SepChar to 'X' by reflection; throws if the
            // property is absent.
            typeof(ElementEngine).GetProperty("SepChar", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 'X', null);
            Report.Setup(ReportLevel.Always);
            WinFormsThemeManager.SetupTheming();
            Ranorex.Core.RxTelemetry.InitToolTelemetry();
            Application.AddMessageFilter(new MouseWheelHoverFilter());
            // SAP bridge is initialized only when no elevated privileges are required.
            if (!SapBridgeManager.HasElevatedPrivilegesRequired())
            {
                SapBridgeManager.Initialize();
            }

            // Blocks until SpyForm closes.
            Application.Run(new SpyForm());
            SapBridgeManager.Clear();
            // Skipped when the locator returns no lifecycle service.
            Services.Locator.GetInstance<ILifecycleService>()?.RaiseGracefulExit();
        }
    }
}
