/*
 * Runs the iOS instrumentation as the wizard's last step and shows how it ended. Loading the page
 * starts a BackgroundWorker whose DoWork creates a remote instrumentation worker and runs it
 * synchronously, with this page subscribed for its messages and progress. Outcomes reach the UI
 * through ReportSuccess or ReportError, which marshal to the UI thread and share reportingHandled,
 * so only the first outcome of a run is shown. OnStatusChanged then makes the wizard re-read
 * CanFinish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.CmdLine;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Core.Remoting;
using static Ranorex.Core.Util;
using Ranorex.Libs;
using Message = Ranorex.Core.Messaging.Message;

namespace Ranorex.Controls.Instrumentation
{
    internal partial class IosResultPage : WizardPageControl, IMessageSubscriber
    {
        /// <summary>
        /// Key in IosOptions.AdditionalOptions under which warning text is read; it is removed at
        /// the start of each run so warnings from an earlier run are not shown again.
        /// </summary>
        private static readonly string WarningsKey = "warnings";

        /// <summary>
        /// Exception shown by the error details button; set by ReportError and by error messages.
        /// </summary>
        private Exception lastError;
        /// <summary>
        /// Set to true only by ReportSuccess, so the wizard offers Finish only after a successful run.
        /// </summary>
        private bool canFinish;

        /// <summary>
        /// Guards ReportSuccess and ReportError: once one has run, both return at once until
        /// StartInstrumentation resets it. Example: DoWork catches an exception and calls
        /// ReportError, so the completed event sees no error and calls ReportSuccess, which then
        /// returns without overwriting the failure.
        /// </summary>
        private bool reportingHandled = false;

        public IosResultPage(IosOptions options)
            : base(options)
        {
            InitializeComponent();
        }


        public override WizardPageControl NextPage
        {
            get
            {
                return null;
            }
        }

        public override bool CanFinish
        {
            get { return canFinish; }
        }

        private IosOptions IosOptions
        {
            get { return (IosOptions)Properties; }
        }

        /// <summary>
        /// Called by the instrumentation worker on the background thread; Invoke re-enters on the
        /// UI thread and blocks the caller until the labels are updated. Error messages switch to
        /// the failed state but do not set reportingHandled, so the final state is still set when
        /// the run completes. Other message types are ignored.
        /// </summary>
        public void ReceiveMessage(Message msg)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => ReceiveMessage(msg)));
                return;
            }

            if (msg.MessageType == MessageTypes.Status)
            {
                labelDeployOperation.Text = msg.MessageText;
            }
            else if (msg.MessageType == MessageTypes.Error)
            {
                SetStatusControlStates(DeploymentStates.Failed);
                labelCompactErrorMessage.Text = msg.MessageText;

                lastError = msg.Exception;
            }
        }

        private static void ClearWarnigns(IosOptions iosOptions)
        {
            iosOptions.AdditionalOptions.Remove(WarningsKey);
        }

        private enum DeploymentStates
        {
            None,
            InProgress,
            Success,
            Failed
        }

        private void IosDeployResultPage_Load(object sender, EventArgs e)
        {
            StartInstrumentation();
        }

        private void btnErrorDetails_Click(object sender, EventArgs e)
        {
            var eDiag = new Ranorex.Controls.Infrastructure.ExceptionDetailDialog(lastError);
            eDiag.ShowDialog();
        }

        private readonly BackgroundWorker bgw = new BackgroundWorker()
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };

        /// <summary>
        /// Resets the flags for a new run. Handlers are removed before being added so each event
        /// has exactly one handler if this runs again; RunWorkerAsync throws while the worker is
        /// busy, which the catch reports. The finally tells the wizard in every case that Finish is
        /// now unavailable.
        /// </summary>
        private void StartInstrumentation()
        {
            try
            {
                reportingHandled = false;
                canFinish = false;
                SetStatusControlStates(DeploymentStates.InProgress);

                UnregisterBgwEvents();
                bgw.DoWork += bgw_DoWork;
                bgw.ProgressChanged += bgw_ProgressChanged;
                bgw.RunWorkerCompleted += bgw_RunWorkerCompleted;

                bgw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ReportError(ex);
                UnregisterBgwEvents();
            }
            finally
            {
                OnStatusChanged(this, EventArgs.Empty);
            }
        }

        private void UnregisterBgwEvents()
        {
            bgw.DoWork -= bgw_DoWork;
            bgw.ProgressChanged -= bgw_ProgressChanged;
            bgw.RunWorkerCompleted -= bgw_RunWorkerCompleted;
        }

        /// <summary>
        /// Runs on a pool thread; the remote worker's Run blocks here until the instrumentation
        /// ends. Exceptions are reported here and not rethrown, so RunWorkerCompleted then sees no
        /// error.
        /// </summary>
        private void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                using(var ctx = new CursorContext(Cursors.WaitCursor))
                {
                    ClearWarnigns(IosOptions);
                    
                    var deployingWorker 
                        = RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(IosOptions, null);
                    deployingWorker.RegisterSubscriber(this);
                    deployingWorker.ProgressChanged += worker_ProgressChanged;
                    deployingWorker.Run();
                    deployingWorker.ProgressChanged -= worker_ProgressChanged;
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Raised after DoWork returns; whichever report runs first wins through reportingHandled,
        /// and OnStatusChanged lets the wizard enable Finish after success.
        /// </summary>
        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    ReportError(e.Error);
                }
                else
                {
                    ReportSuccess();
                }
            }
            catch(Exception ex)
            {
                ReportError(ex);
            }
            finally
            {
                OnStatusChanged(this, EventArgs.Empty);
            }
        }

        private void ReportSuccess()
        {
            if (reportingHandled)
                return;

            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => ReportSuccess()));
                return;
            }

            SetStatusControlStates(DeploymentStates.Success);

            progressBarDeployProgress.Value = 100;
            progressBarDeployProgress.Visible = false;
            // The link to the instrumentation location is offered only when instrumentation was
            // not skipped.
            linkLabelOpenInstrumentationLocation.Visible = !IosOptions.SkipInstrumentation;

            // Each later match below overwrites the text, so the last one applies: deploying
            // Ranorex apps beats uninstalling them, which beats the AppId uninstall case, then
            // SkipInstrumentation, then SkipDeployment. Example: SkipDeployment with a non-empty
            // AppId shows the uninstalled text. With no match, the resource text stays.
            if (IosOptions.SkipDeployment)
                labelInstallSucessfull.Text = Ranorex.Controls.Properties.Resources.IosInstrumentationInstrumentedSuccessfullyText;

            if (IosOptions.SkipInstrumentation)
                labelInstallSucessfull.Text = Ranorex.Controls.Properties.Resources.IosInstrumentationDeployedSuccessfullyText;

            if (IosOptions.AppId != string.Empty && IosOptions.SkipDeployment)
                labelInstallSucessfull.Text = Ranorex.Controls.Properties.Resources.IosInstrumentationUninstalledSuccessfullyText;

            if (IosOptions.UninstallBrowser || IosOptions.UninstallService)
                labelInstallSucessfull.Text = Ranorex.Controls.Properties.Resources.IosInstrumentationRanorexAppsUninstalledSuccessfullyText;

            if (IosOptions.DeployBrowser || IosOptions.DeployService)
                labelInstallSucessfull.Text = Ranorex.Controls.Properties.Resources.IosInstrumentationRanorexAppsDeployedSuccessfullyText;

            var warnings = GetWarningText();
            if (warnings != null)
            {
                lWarningHeader.Visible = true;
                lWarnings.Visible = true;
                lWarnings.Text = warnings;
            }

            reportingHandled = true;
            canFinish = true;
        }

        /// <summary>
        /// Shows the failure state and keeps the exception for the details dialog; like
        /// ReportSuccess it marshals to the UI thread, but it leaves canFinish false.
        /// </summary>
        private void ReportError(Exception ex)
        {
            if (reportingHandled)
                return;

            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => ReportError(ex)));
                return;
            }
            
            SetStatusControlStates(DeploymentStates.Failed);

            progressBarDeployProgress.Value = 100;
            progressBarDeployProgress.Visible = false;

            lastError = ex;
            labelCompactErrorMessage.Text = GetErrorText(ex);

            reportingHandled = true;
        }

        /// <summary>
        /// Builds the compact message: the resource text formatted with a line break, the exception
        /// message only for NotSupportedException, then any warnings on a new line. Other exception
        /// details are only reachable through the details button.
        /// </summary>
        private string GetErrorText(Exception ex)
        {
            string text = string.Format(Ranorex.Controls.Properties.Resources.IosResultPageGetErrorText, Environment.NewLine);
            if (ex is NotSupportedException)
                text += ex.Message;

            var warnings = GetWarningText();
            if (warnings != null)
            {
                text += Environment.NewLine;
                text += warnings;
            }

            return text;
        }

        /// <summary>
        /// Reads the warnings stored under WarningsKey; callers treat null as no warnings.
        /// </summary>
        private string GetWarningText()
        {
            string warnings;
            IosOptions.AdditionalOptions.TryGetValue(WarningsKey, out warnings);
            return warnings;
        }

        private void bgw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SetProgress(e.ProgressPercentage);
        }

        /// <summary>
        /// Raised by the remote worker on the background thread; SetProgress marshals the value to
        /// the UI thread.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SetProgress(e.ProgressPercentage);
        }

        /// <summary>
        /// Only one group is visible per state: InProgress shows the operation label, Success the
        /// success header and text, Failed the error header, message and details button; None hides
        /// them all. Must run on the UI thread.
        /// </summary>
        private void SetStatusControlStates(DeploymentStates s)
        {
            labelDeployOperation.Visible = (s == DeploymentStates.InProgress);
            lSuccessHeader.Visible 
                = labelInstallSucessfull.Visible 
                = s == DeploymentStates.Success;
            lErrorHeader.Visible 
                = labelCompactErrorMessage.Visible 
                = btnErrorDetails.Visible 
                = s == DeploymentStates.Failed;
        }

        private void SetProgress(int progress)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => SetProgress(progress)));
                return;
            }

            progressBarDeployProgress.Value = progress;
        }

        /// <summary>
        /// Opens the iOS special path of the IPA store through the shell; any failure from the
        /// remote services or the launch is shown in a message box instead of leaving the handler.
        /// </summary>
        private void linkLabelOpenInstrumentationLocation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var path = RemoteServiceLocator.Instrumentation.CreatePathService();
                var util = RemoteServiceLocator.Instrumentation.CreateIosUtil();
                Process.Start(new ProcessStartInfo(path.GetSpecialPath(Ranorex.Core.Remoting.RemotePlatform.Ios, util.IpaStore)) {UseShellExecute = true});
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                   this,
                   Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage(ex),
                   "Error",
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Error);
            }
        }
    }
}
