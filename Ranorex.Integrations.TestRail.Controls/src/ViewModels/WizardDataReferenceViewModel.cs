/*
 * Lets the user choose whether the wizard imports from or exports to TestRail, and on Next appends
 * the matching import or export page. The two choices are mutually exclusive flags that also
 * record the chosen direction in DataReferenceType, and Next is allowed only while one of them is
 * on. Moving on needs credentials already stored on the parent wizard; from them a TestRail API
 * wrapper and a data access object over the shared SyncData store are built and handed to the new
 * page.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using System;
    using System.Threading.Tasks;

    using Ranorex.Common.Validation;
    using Ranorex.Contracts.Core.Telemetry;
    using Ranorex.Contracts.Credential;
    using Ranorex.Contracts.Integrations;
    using Ranorex.Integrations.TestRail.Controls.Resources;
    using Ranorex.Integrations.TestRail.Core.RestApi;
    using Ranorex.Integrations.TestRail.Core.Synchronization;
    using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
    using Ranorex.Integrations.TestRail.Core.Resources;
    using Ranorex.Libs;
    using Ranorex.Libs.LightInject;

    internal class WizardDataReferenceViewModel : WizardBaseViewModel
    {
        /// <summary>
        /// Set by casting the page source, so it holds a value only when the page source is the
        /// synchronization wizard itself; it supplies the credentials read on Next.
        /// </summary>
        public SynchronizationWizardViewModel parentViewModel;

        private readonly IWizardPageSource pageSource;

        private readonly ISynchronizationLogicFactory syncLogicFactory;
        private readonly ITelemetry telemetry;
        
        private bool exportSelected;
        private bool importSelected;

        public WizardDataReferenceViewModel(
            IWizardPageSource pageSource,
            ISynchronizationLogicFactory syncLogicFactory,
            ITelemetry telemetry)
        {
            this.parentViewModel = pageSource as SynchronizationWizardViewModel;
            this.pageSource = pageSource;
            // Starts as Unknown so Next stays disabled until a direction is picked.
            this.DataReferenceType = TestRailDataReferenceType.Unknown;

            this.syncLogicFactory = syncLogicFactory.CheckNotNull("syncLogicFactory");
            this.telemetry = telemetry;
        }

        public bool ImportSelected
        {
            get
            {
                return this.importSelected;
            }
            set
            {
                // Only a true value clears the other flag; clearing passes false, so the two
                // setters never call each other in a loop.
                if (value)
                {
                    this.DataReferenceType = TestRailDataReferenceType.Import;
                    this.ExportSelected = false;
                    this.OnPropertyChanged(nameof(this.ExportSelected));
                }

                this.importSelected = value;
                this.OnPropertyChanged(nameof(this.ImportSelected));
                // Both navigation flags depend on these selections, so their notifications are
                // raised on every set, including deselection.
                this.OnPropertyChanged(nameof(this.IsMoveNextValid));
                this.OnPropertyChanged(nameof(this.IsMoveBackValid));
            }
        }

        public bool ExportSelected
        {
            get
            {
                return this.exportSelected;
            }
            set
            {
                if (value)
                {
                    // Mirrors the import setter: choosing export records the direction and clears
                    // the import flag.
                    this.DataReferenceType = TestRailDataReferenceType.Export;
                    this.ImportSelected = false;
                    this.OnPropertyChanged(nameof(this.ImportSelected));
                }

                this.exportSelected = value;
                this.OnPropertyChanged(nameof(this.ExportSelected));
                this.OnPropertyChanged(nameof(this.IsMoveNextValid));
                this.OnPropertyChanged(nameof(this.IsMoveBackValid));
            }
        }

        /// <summary>
        /// The setters only ever set Import or Export, so deselecting keeps the last direction. For
        /// example, ticking Import and then unticking it leaves Import here, yet Next stays off
        /// because neither flag is true.
        /// </summary>
        public TestRailDataReferenceType DataReferenceType { get; set; }

        public override string DisplayName
        {
            get { return TestRailWizardResources.DataReference_MainHeader; }
        }

        public override string DisplaySubHeader
        {
            get { return TestRailWizardResources.DataReference_SubHeader; }
        }

        public override WizardStep Step
        {
            get { return WizardStep.DataRefernece; }
        }

        internal override bool IsMoveNextValid
        {
            // Both conditions are needed, because the type alone stays set after a deselection.
            get { return this.DataReferenceType != TestRailDataReferenceType.Unknown && (this.ExportSelected || this.ImportSelected); }
        }

        internal override bool IsMoveBackValid
        {
            get { return true; }
        }

        public override Task OnMoveToNextPage()
        {
            var credentials = this.parentViewModel.Credentials;
            // Without stored credentials the move is refused, and the parent's type name goes into
            // the error message.
            if (credentials == null)
            {
                var msg = string.Format(ExceptionLocalization.CredentialsNotRetrievable1A, this.parentViewModel.GetType().Name);
                throw new InvalidOperationException(msg);
            }

            // The store is resolved from the service locator, and a new API wrapper and data
            // access object are built on every Next, so each added page gets its own instances.
            var dataStore = Services.Locator.GetInstance<IDataStore<SyncData>>();
            var testRailApiWrapper = TestRailApiWrapper.Create(credentials.Target, credentials.Username, credentials.Password);
            var testRailDataAccess = new TestRailDataAccess(testRailApiWrapper, dataStore);
            switch (this.DataReferenceType)
            {
                case TestRailDataReferenceType.Export:
                    // The new page receives this view model and the page source, so it can refer
                    // back and add further pages of its own.
                    this.pageSource.AddPages(new WizardExportViewModel(
                        this.syncLogicFactory,
                        credentials,
                        this,
                        this.pageSource,
                        testRailDataAccess,
                        this.telemetry));
                    break;

                case TestRailDataReferenceType.Import:
                    this.pageSource.AddPages(new WizardImportViewModel(
                        this.syncLogicFactory,
                        credentials,
                        this,
                        this.pageSource,
                        testRailDataAccess,
                        this.telemetry));
                    break;

                default:
                    // Reached when DataReferenceType is still Unknown.
                    throw new ArgumentException(ExceptionLocalization.NoDataReferenceSelected);
            }

            // All the work is synchronous, so an already completed task is returned.
            return Task.FromResult<object>(null);
        }
    }
}
