/*
 * Hosts a sequence of wizard pages in one form. A factory picks the first page from the options'
 * technology, and Next and Prev move between pages while a linked list remembers the pages left
 * behind. Each page change moves the StatusChanged subscription to the shown page and recomputes
 * which buttons are enabled and which one Enter triggers. Finish records a telemetry event and
 * closes with OK, Cancel closes with Cancel, and the link shows a command line built from the
 * current page's options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Controls.Instrumentation;
using Ranorex.Controls.Instrumentation.Workers;
using Ranorex.Controls.Properties;
using Ranorex.Core;
using Ranorex.Core.CmdLine;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Utils.Help;
using Ranorex.Core.WinApi;
using Ranorex.Libs.IO;

namespace Ranorex.Controls
{
    using Form = System.Windows.Forms.Form;
    partial class WizardForm: Form
    {
        /// <summary>
        /// Holds the pages visited before the current one, oldest first. Next appends the current
        /// page and Prev removes the last one, so the tail is the page a newly shown page links
        /// back to.
        /// </summary>
        private readonly LinkedList<WizardPageControl> pageChain = new LinkedList<WizardPageControl>();
        private WizardPageControl currentPage;
        private CommonOptions properties;

        public WizardForm()
        {
            ControlsUtil.EnableResourceCaching();
            TheUnhandlerBox.EnableUnhandler();
            InitializeComponent();
        }

        /// <summary>
        /// Builds the title: on a 64-bit OS the title gains " - (" plus the process architecture
        /// plus ")". When a solution file is set, the last segment of its directory is appended
        /// too, so a directory ending in Demo adds " - Demo".
        /// </summary>
        public WizardForm( string title, WizardPageControl initialPage, CommonOptions properties )
            : this()
        {
            this.properties = properties;

            Text = GetResolvedWizardName(title);

            if( SolutionSettings.File != null )
            {
                // RemoveEmptyEntries drops the empty piece a trailing separator would leave, so
                // Last() returns the folder name.
                var splitPathList = SolutionSettings.File.Value.Directory.Value.Split( new[] { Path.DirectorySeparatorChar.ToString() }, StringSplitOptions.RemoveEmptyEntries );
                Text =  Text + " - " +  splitPathList.Last();
            }

            TopMost = properties.TopMost;

            buttonPrev.Visible = !properties.HiddenPrevButton;
            buttonNext.Visible = !properties.HiddenNextButton;
            buttonFinish.Text = properties.FinishButtonText;

            SetCurrentPage( initialPage );
        }
        /// <summary>
        /// Title text of the wizard
        /// </summary>
        public sealed override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Chooses the first page from props.Technology and falls back to the selection page for
        /// any other value. The typed pages receive props through an as cast, so options of a
        /// different type reach them as null.
        /// </summary>
        public static Form CreateWithPageName( string pageName, CommonOptions props )
        {
            WizardPageControl firstPage = null;

            if( props.Technology == CommonOptions.Technologies.UserSelect )
            {
                firstPage = new SelectionPage( props );
            }
            else if( props.Technology == CommonOptions.Technologies.MobileUserSelect )
            {
                firstPage = new Instrumentation.MobileSelectionPage( props );
            }
            else if( props.Technology == CommonOptions.Technologies.Android )
            {
                firstPage = new AndroidWifiDeploymentPage( props as AndroidOptions );
            }
            else if( props.Technology == CommonOptions.Technologies.Chrome )
            {
                firstPage = new ChromeConfigPage( props as ChromeOptions);
            }
            else if( props.Technology == CommonOptions.Technologies.FireFox )
            {
                firstPage = new FirefoxConfigPage( props as FireFoxOptions );
            }
            else if( props.Technology == CommonOptions.Technologies.Flex )
            {
                firstPage = new FlexConfigPage( props as FlexOptions );
            }
            else if( props.Technology == CommonOptions.Technologies.Ios )
            {
                firstPage = new Instrumentation.IosActionPage( props as IosOptions );
            }
            else
            {
                firstPage = new SelectionPage( props );
            }

            return new WizardForm( Resources.WizardFormRanorexInstrumentationWizard, firstPage, props );
        }

        private static string GetResolvedWizardName(string title)
        {
            if (HostMachineInformation.Is64BitOS())
            {
                title = title +" - "+"("+HostMachineInformation.GetProcessArchitecture()+")";
            }

            return title;
        }

        /// <summary>
        /// Detaching the old page's handler first stops a page that is no longer shown from
        /// refreshing the buttons. For example, after Next from the selection page the chain holds
        /// that page and the new page points back to it; after Prev the chain is empty again, so
        /// the selection page's PreviousPage becomes null.
        /// </summary>
        private void SetCurrentPage( WizardPageControl page )
        {
            if( currentPage != null )
            {
                currentPage.StatusChanged -= currentPage_StatusChanged;
            }

            panelPage.SuspendLayout();
            ControlsUtil.ClearControlCollection( panelPage.Controls, false );
            page.PreviousPage = pageChain.Count > 0 ? pageChain.Last.Value : null;
            currentPage = page;
            panelPage.Controls.Add( page );
            page.Visible = true;
            page.Activate();
            panelPage.ResumeLayout();

            currentPage.StatusChanged += currentPage_StatusChanged;

            UpdateButtonStates();
        }

        /// <summary>
        /// Enter goes to the first enabled button in the order Finish, Next, Prev, or to none.
        /// Focus moves to that button unless the page reports that one of its text or combo boxes
        /// has focus, in which case focus stays in that box.
        /// </summary>
        private void UpdateButtonStates()
        {
            buttonNext.Enabled = ( currentPage.NextPage != null );
            buttonPrev.Enabled = ( currentPage.PreviousPage != null );
            buttonFinish.Enabled = currentPage.CanFinish;

            if( buttonFinish.Enabled )
            {
                AcceptButton = buttonFinish;
            }
            else if( buttonNext.Enabled )
            {
                AcceptButton = buttonNext;
            }
            else if( buttonPrev.Enabled )
            {
                AcceptButton = buttonPrev;
            }
            else
            {
                AcceptButton = null;
            }

            // mini hack for Win_4718
            linkLabelShowCommandLine.Visible = buttonFinish.Enabled && !properties.HiddenLabelCommandLine;

            var control = AcceptButton as Control;
            if( !currentPage.SupressAcceptButtonUpdate
                && control != null)
            {
                control.Focus();
            }
        }

        private void currentPage_StatusChanged( object sender, EventArgs e )
        {
            UpdateButtonStates();
        }

        void buttonFinish_Click( object sender, EventArgs e )
        {
            Core.RxTelemetry.Client.CoreEvents.Track(CoreEvent.InstrumentationWizard);

            DialogResult = DialogResult.OK;
            Close();
        }

        void buttonCancel_Click( object sender, EventArgs e )
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        void buttonNext_Click( object sender, EventArgs e )
        {
            // Reads NextPage again rather than reusing the value UpdateButtonStates saw, so the
            // page shown is the fresh instance from this read.
            var nextPage = currentPage.NextPage;
            if( nextPage == null )
            {
                return;
            }

            // Pushing the current page before switching lets SetCurrentPage link the new page back
            // to it.
            pageChain.AddLast( currentPage );
            SetCurrentPage( nextPage );
        }

        void buttonPrev_Click( object sender, EventArgs e )
        {
            var prevPage = currentPage.PreviousPage;
            if( prevPage == null )
            {
                return;
            }

            pageChain.RemoveLast();
            SetCurrentPage( prevPage );
        }

        void WizardForm_HelpRequested( object sender, HelpEventArgs hlpevent )
        {
            HelpService.ShowOnlineHelp( HelpKeywords.InstrumentationWizard );
        }

        private void linkLabelShowCommandLine_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            // Uses the shown page's options, and the link is visible only while Finish is enabled,
            // so the command line matches the page that can finish.
            var commandLine = "Ranorex.Instrumentation.exe " + OptionsExtensions.GetCommandLine( currentPage.Properties );
            var copyToClipboardDialog = new CopyToClipboardDialog( commandLine );
            copyToClipboardDialog.Text = "Ranorex.Instrumentation command line";
            copyToClipboardDialog.ShowDialog( this );
        }
    }
}
