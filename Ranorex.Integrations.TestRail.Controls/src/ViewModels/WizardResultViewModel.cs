/*
 * Shows the final page of the wizard, holding either the outcome of a synchronization run or the
 * error that stopped it, and lets the user turn automatic sync on or off. Every constructor except
 * the design-time one gets the shared SyncData store from the service locator and loads the stored
 * automatic-sync flag before anything else. The results constructor builds import and/or export
 * result views according to the mode, while the exception and validation constructors route the
 * error into ErrorViewModel through the error helper. Changing EnableAutomaticSync after loading
 * writes the flag back to the store and starts or stops the automatic sync monitor.
 */
using System;
using System.Linq;
using System.Net.Http;

using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Controls.Helper;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Results;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Core.Telemetry;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;

namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    internal class WizardResultViewModel : WizardBaseViewModel
    {
        /// <summary>
        /// Stays null unless the mode is Sync or Import and results were passed.
        /// </summary>
        private ResultControlViewModel import;

        /// <summary>
        /// Stays null unless the mode is Sync or Export and results were passed.
        /// </summary>
        private ResultControlViewModel export;
        private bool enableAutomaticSync;

        private readonly IDataStore<SyncData> dataStore;
        /// <summary>
        /// True only while LoadExistingConfiguration runs; it keeps the property setter from saving
        /// back the value that was just read.
        /// </summary>
        private bool isLoadingConfiguration;

        public WizardResultViewModel(ResultMode mode, SyncResults syncResults, ITelemetry telemetry)
        {
            this.dataStore = GetSharedDataStore();

            this.LoadExistingConfiguration(this.dataStore);

            this.ResultMode = mode;
            // With null results the page shows only its headers and the loaded automatic-sync
            // setting.
            if (syncResults != null)
            {
                this.FillViewModel(mode, syncResults, telemetry);
            }
        }

        public WizardResultViewModel(Exception ex)
        {
            this.dataStore = GetSharedDataStore();
            this.LoadExistingConfiguration(this.dataStore);

            // Cases are tested in order, so the generic ClientException<Error> is matched before
            // the plain ClientException, and any other exception falls to the unknown-error
            // display.
            switch (ex)
            {
                case HttpRequestException httpRequestExceptionn:
                    SynchronizationWizardErrorHelper.ShowHttpError(this.ErrorViewModel, httpRequestExceptionn);
                    return;
                case ClientException<Error> restClientException:
                    SynchronizationWizardErrorHelper.ShowRestClientError(this.ErrorViewModel, restClientException);
                    return;
                case ClientException restClientException:
                    SynchronizationWizardErrorHelper.ShowRestClientError(this.ErrorViewModel, restClientException);
                    return;
                default:
                    SynchronizationWizardErrorHelper.ShowUnknownError(this.ErrorViewModel, ex);
                    return;
            }
        }

        public WizardResultViewModel(ValidationResult validationResult)
        {
            this.dataStore = GetSharedDataStore();
            this.LoadExistingConfiguration(this.dataStore);
            SynchronizationWizardErrorHelper.ShowValidationError(this.ErrorViewModel, validationResult);
        }

        private void FillViewModel(ResultMode mode, SyncResults syncResults, ITelemetry telemetry)
        {
            switch (mode)
            {
                case ResultMode.Sync:
                    // Only created items are counted: new Studio test cases count as imports and
                    // new TestRail cases as exports. For example, 3 created Studio test cases plus
                    // 1 updated one give an importCount of 3.
                    int importCount = syncResults.StudioChanges.Changes.Count(c => c.Operation == Contracts.Integrations.Change.ChangeType.Create && c.Item is RxTestCase);
                    int exportCount = syncResults.TestRailChanges.Changes.Count(c => c.Operation == Contracts.Integrations.Change.ChangeType.Create && c.Item is TestRailCase);
                    // Telemetry is sent only in Sync mode; the single-direction modes just build
                    // their result view.
                    telemetry.Track(TestRailTelemetry.Synchronization(importCount, exportCount));

                    this.Import = new ResultControlViewModel(syncResults.StudioChanges);
                    this.Export = new ResultControlViewModel(syncResults.TestRailChanges);
                    break;

                case ResultMode.Import:
                    this.Import = new ResultControlViewModel(syncResults.StudioChanges);
                    break;

                case ResultMode.Export:
                    this.Export = new ResultControlViewModel(syncResults.TestRailChanges);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }

        protected WizardResultViewModel()
        {
            this.dataStore = GetSharedDataStore();
            this.LoadExistingConfiguration(this.dataStore);
        }

        /// <summary>
        /// In design-time mode no store is resolved and nothing is loaded, so the flag stays false,
        /// and any later save returns at once because the store is null.
        /// </summary>
        protected WizardResultViewModel(bool designTimeMode)
        {
            if (designTimeMode)
            {
                this.dataStore = null;
                this.enableAutomaticSync = false;
                return;
            }
            this.dataStore = GetSharedDataStore();
            this.LoadExistingConfiguration(this.dataStore);
        }

        private static IDataStore<SyncData> GetSharedDataStore()
        {
            return Ranorex.Libs.Services.Locator.GetInstance<IDataStore<SyncData>>();
        }

        public ResultControlViewModel Import
        {
            get { return this.import; }
            set { this.SetProperty(ref this.import, value); }
        }

        public ResultControlViewModel Export
        {
            get { return this.export; }
            set { this.SetProperty(ref this.export, value); }
        }

        public ResultMode ResultMode
        {
            get;
        }

        public bool EnableAutomaticSync
        {
            get { return this.enableAutomaticSync; }
            set
            {
                // Nothing is written when the value is unchanged or while the configuration is
                // being loaded.
                if (this.SetProperty(ref this.enableAutomaticSync, value) && !this.isLoadingConfiguration)
                {
                    this.SaveAutomaticSyncConfiguration();
                }
            }
        }

        public override string DisplayName
        {
            // The mode value is inserted into the header format, e.g. Sync.
            get { return string.Format(Resources.TestRailWizardResources.Result_MainHeader, this.ResultMode); }
        }

        public override string DisplaySubHeader
        {
            get { return Resources.TestRailWizardResources.Result_SubHeader; }
        }

        public override WizardStep Step
        {
            get { return WizardStep.Result; }
        }

        internal override bool IsMoveNextValid => true;

        /// <summary>
        /// This is the last page: Next is always allowed and Back never.
        /// </summary>
        internal override bool IsMoveBackValid => false;

        private void LoadExistingConfiguration(IDataStore<SyncData> dataStore)
        {
            try
            {
                this.isLoadingConfiguration = true;

                // A null store is treated as automatic sync switched off.
                if (dataStore == null)
                {
                    this.EnableAutomaticSync = false;
                    return;
                }

                var syncData = dataStore.Load();
                // A missing record, the SyncData.None value or a stored false all turn automatic
                // sync off.
                this.EnableAutomaticSync = syncData != null && syncData != SyncData.None && syncData.AutomaticSyncConfiguration;
            }
            catch (Exception)
            {
                // If loading throws, automatic sync is shown as off.
                this.EnableAutomaticSync = false; // Fallback to previous behavior
            }
            finally
            {
                // Cleared in finally so later user changes are saved even if loading threw.
                this.isLoadingConfiguration = false;
            }
        }

        private void SaveAutomaticSyncConfiguration()
        {
            if (this.dataStore is null) return;

            try
            {
                var syncData = this.dataStore.Load();

                // An existing record is updated in place so its other fields are kept; otherwise a
                // new record holding only the flag is saved.
                if (syncData != null && syncData != SyncData.None)
                {
                    syncData.AutomaticSyncConfiguration = this.enableAutomaticSync;
                }
                else
                {
                    syncData = new SyncData { AutomaticSyncConfiguration = this.enableAutomaticSync };
                }

                this.dataStore.Save(syncData);

                // Start or stop automatic sync monitoring based on the saved configuration
                if (this.enableAutomaticSync)
                {
                    // Monitoring follows the saved flag, and it is switched only after a
                    // successful save, since an exception skips straight to the catch.
                    AutoSyncService.Instance.StartMonitoring();
                }
                else
                {
                    AutoSyncService.Instance.StopMonitoring();
                }
            }
            catch (Exception)
            {
                // Ignore save errors to prevent UI issues
            }
        }
    }
}
