/*
 * Starts a standalone WinForms configuration dialog after setting up the Ranorex core, controls,
 * feature flags, visual styles and theming. It checks for a licence without waiting and loads the
 * default plugins only when one is valid, then binds the dialog to the current configuration.
 */
using System;
using Ranorex;
using Ranorex.Controls;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Libs;

namespace Settings
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Ranorex.Bootstrapper.SetupCore()
                .SetupControls();

            Util.SetAppUserModelId("Settings", false);

            FeatureFlags.TryDefaultInitialization();

            // These WinForms calls must precede creation of any window; compatible text rendering
            // throws otherwise.
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            RanorexEnvironment.IsRanorexApplication = true;
            WinFormsThemeManager.SetupTheming();

            // Default plugins are held back here so that they load only after the licence check
            // succeeds.
            PluginManager.Instance.SuppressLoadingOfDefaultPlugins = true;
            bool licensed;
            try
            {
                // Both durations are zero, so no time is allowed for waiting on a licence.
                licensed = ElementEngine.WaitForValidLicense(Duration.Zero, Duration.Zero);
            }
            catch (TypeInitializationException)
            {
                // the licensing system refused when the engine started: no valid licence either
                licensed = false;
            }
            if (licensed)
                PluginManager.Instance.LoadDefaultPlugins();

            var form = new ConfigurationDialog();
            form.Text = "Ranorex " + form.Text;
            form.ShowIcon = true;
            form.ShowInTaskbar = true;
            form.Standalone = true;
            form.Config = Ranorex.Core.Configuration.Current;
            form.ShowRecorderConfig = true;
            form.ShowRepoConfig = true;

            // Blocks until the dialog closes, which ends the program.
            System.Windows.Forms.Application.Run(form);
        }
    }
}
