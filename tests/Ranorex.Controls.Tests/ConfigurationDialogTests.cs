using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ranorex.Core;
using Ranorex.Libs;
using Xunit;

namespace Ranorex.Controls.Tests
{
    using Button = System.Windows.Forms.Button;

    /// <summary>
    /// The settings dialog as the settings program (Settings) runs it: on a configuration, without a licence (no default
    /// plug-ins loaded), OK applies the dialog's values to the configuration and saves the user settings.
    /// </summary>
    public class ConfigurationDialogTests : IDisposable
    {
        // The user settings file is looked for beside the program's assemblies first (here the test's folder); one
        // there keeps the test away from the user's own settings.
        private readonly string settingsFile = Path.Combine(
            Path.GetDirectoryName(typeof(ConfigurationDialogTests).Assembly.Location),
            "RanorexConfig" + RanorexEnvironment.RanorexVersion.Major + ".xml");

        public ConfigurationDialogTests()
        {
            File.WriteAllText(settingsFile, "");
            // as in the settings program without a licence: no default plug-ins loaded (another test class of this
            // process may have let the plug-in load meet the licence refusal, which marks them loaded)
            typeof(PluginManager).GetField("defaultPluginsLoaded", System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance).SetValue(PluginManager.Instance, false);
        }

        public void Dispose()
        {
            File.Delete(settingsFile);
        }

        private static ConfigurationDialog Open(Configuration config)
        {
            var dialog = new ConfigurationDialog { Config = config, ShowRecorderConfig = true, ShowRepoConfig = true };
            dialog.Show();
            Application.DoEvents();
            return dialog;
        }

        private static T Find<T>(Control dialog, string name) where T : Control
        {
            return (T)dialog.Controls.Find(name, true).Single();
        }

        [Fact]
        public void OkAppliesAndSavesSettingsOfTwoTabsAndTheDialogShowsThemAgain()
        {
            var config = new Configuration(Configuration.GlobalDefaults);
            using (var dialog = Open(config))
            {
                // no licence: the plug-in settings are disabled
                Assert.False(Find<PropertyGrid>(dialog, "propertyGridPluginSettings").Enabled);
                Assert.False(Find<Button>(dialog, "buttonRawText").Enabled);

                Find<NumericUpDown>(dialog, "numericUpDownTimeoutFactor").Value = 2.5m;
                Find<TextBox>(dialog, "paramClassnameRec").Text = "Login_Recording";
                Find<Button>(dialog, "buttonOk").PerformClick();
                Application.DoEvents();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }

            Assert.Equal(2.5, config.Adapter.TimeoutFactor);
            Assert.Equal("Login_Recording", config.Recorder.GeneratedCodeClassName);
            var saved = XDocument.Load(settingsFile).Root;
            Assert.Equal("2.5", saved.Element("adapter.timeout.factor").Value.Trim());
            Assert.Equal("Login_Recording", saved.Element("recorder.codegen.classname").Value.Trim());

            using (var dialog = Open(config))
            {
                Assert.Equal(2.5m, Find<NumericUpDown>(dialog, "numericUpDownTimeoutFactor").Value);
                Assert.Equal("Login_Recording", Find<TextBox>(dialog, "paramClassnameRec").Text);
            }
        }

        [Fact]
        public void NumberFieldRefusesTextAndKeepsToItsRange()
        {
            var config = new Configuration(Configuration.GlobalDefaults);
            using (var dialog = Open(config))
            {
                var timeoutFactor = Find<NumericUpDown>(dialog, "numericUpDownTimeoutFactor");
                var before = timeoutFactor.Value;

                timeoutFactor.Text = "abc";
                Assert.Equal(before, timeoutFactor.Value);

                timeoutFactor.Text = "-7";
                Find<Button>(dialog, "buttonOk").PerformClick();
                Application.DoEvents();
            }

            // the dialog's lower bound of the factor
            Assert.Equal(0.01, config.Adapter.TimeoutFactor);
        }
    }
}
