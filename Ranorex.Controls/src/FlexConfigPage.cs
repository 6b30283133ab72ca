using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls
{
    using CheckBox = System.Windows.Forms.CheckBox;

    /// <summary>
    /// Flex page of the instrumentation wizard: the preloader and the debug players to install.
    /// </summary>
    internal class FlexConfigPage : WizardPageControl
    {
        private readonly CheckBox checkBoxPreloader;
        private readonly CheckBox checkBoxIe;
        private readonly CheckBox checkBoxFirefox;
        private readonly CheckBox checkBoxTrace;

        public FlexConfigPage(FlexOptions properties)
            : base(properties)
        {
            var labelCaption = new Label { Text = "Flex instrumentation", AutoSize = true, Location = new Point(12, 12), Font = new Font(Font, FontStyle.Bold) };
            checkBoxPreloader = new CheckBox { Text = "Enable the preloader", AutoSize = true, Location = new Point(12, 44), Checked = true };
            checkBoxIe = new CheckBox { Text = "Install the Internet Explorer Flex debug player", AutoSize = true, Location = new Point(12, 70) };
            checkBoxFirefox = new CheckBox { Text = "Install the Firefox Flex debug player", AutoSize = true, Location = new Point(12, 96) };
            checkBoxTrace = new CheckBox { Text = "Enable the Flash trace log", AutoSize = true, Location = new Point(12, 122) };
            Controls.AddRange(new Control[] { labelCaption, checkBoxPreloader, checkBoxIe, checkBoxFirefox, checkBoxTrace });
        }

        public override WizardPageControl NextPage
        {
            get { return new FlexResultPage(FlexProperties); }
        }

        /// <summary>
        /// The options with the check boxes' state copied in.
        /// </summary>
        public FlexOptions FlexProperties
        {
            get
            {
                var options = (FlexOptions)Properties;
                options.EnableInstrumentation = checkBoxPreloader.Checked;
                options.InstallInternetExplorerDebugPlayer = checkBoxIe.Checked;
                options.InstallFirefoxDebugPlayer = checkBoxFirefox.Checked;
                options.EnableFlashTraceLog = checkBoxTrace.Checked;
                return options;
            }
        }
    }
}
