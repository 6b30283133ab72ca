using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using static Ranorex.Core.Util;
using Ranorex.Libs;

namespace Ranorex.Controls.Instrumentation
{
    /// <summary>
    /// This class is for encapsulating the WPF UiElement provided by the remote plugin 
    /// custom wizard pages in a WinForms element host, used as wizard page in the instrumentation
    /// wizard.
    /// </summary>
    internal partial class RemotePluginPageHost : WizardPageControl
    {
        public RemotePluginPageHost(CommonOptions properties)
            : base(properties)
        {
            // LoadControl runs after InitializeComponent, which creates controlHost.
            InitializeComponent();
            LoadControl();
        }

        private void LoadControl()
        {
        }

        public override bool CanFinish
        {
            get
            {
                // This page can always end the wizard.
                return true;
            }
        }
    }
}
