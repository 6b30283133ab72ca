/*
 * Turns a set of synchronization changes into the created, updated and removed lists and count
 * headers of a result view. The changes come from either the Studio side or the TestRail side.
 * Each public constructor checks its argument for null and hands it to the matching
 * FillSyncChanges overload. That overload keeps only case and suite items, splits them by
 * operation, and wraps each item's name in a SyncChangeViewModel. The header properties read the
 * lists' Count, so the lists must be set first; the protected constructor leaves them null.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using Common.Validation;
    using Contracts.Integrations;
    using Core.Synchronization;
    using Mvvm;
    using System.Linq;
    using System.Collections.ObjectModel;
    using Contracts.Integrations.Studio.Types;
    using Ranorex.Integrations.TestRail.Controls.Resources;

    internal class ResultControlViewModel : ViewModel
    {
        private ObservableCollection<SyncChangeViewModel> createdCases;
        private ObservableCollection<SyncChangeViewModel> updatedCases;
        private ObservableCollection<SyncChangeViewModel> removedCases;

        public ResultControlViewModel(TestRailChangeCollection testRailChanges)
        {
            testRailChanges.CheckNotNull(nameof(testRailChanges));
            FillSyncChanges(testRailChanges);
        }

        public ResultControlViewModel(StudioChangeCollection studioChanges)
        {
            studioChanges.CheckNotNull(nameof(studioChanges));
            FillSyncChanges(studioChanges);
        }

        protected ResultControlViewModel()
        {

        }

        private void FillSyncChanges(StudioChangeCollection studioChanges)
        {
            // Only the Studio overload sets this to true; the TestRail overload sets it false.
            AutomationFieldInfoIsShown = true;
            // Items that are neither an RxTestCase nor an RxTestSuite are dropped, and the kept
            // names stay in the order of the source change collection.
            var casesCreated = studioChanges.Changes.Where(c => c.Operation == Change.ChangeType.Create).Where(c => c.Item is RxTestCase || c.Item is RxTestSuite).Select(c => new SyncChangeViewModel(c.Item.Name));
            CreatedCases = new ObservableCollection<SyncChangeViewModel>(casesCreated);
            var casesRemoved = studioChanges.Changes.Where(c => c.Operation == Change.ChangeType.Delete).Where(c => c.Item is RxTestCase || c.Item is RxTestSuite).Select(c => new SyncChangeViewModel(c.Item.Name));
            RemovedCases = new ObservableCollection<SyncChangeViewModel>(casesRemoved);
            var casesUpdated = studioChanges.Changes.Where(c => c.Operation == Change.ChangeType.Update).Where(c => c.Item is RxTestCase || c.Item is RxTestSuite).Select(c => new SyncChangeViewModel(c.Item.Name));
            UpdatedCases = new ObservableCollection<SyncChangeViewModel>(casesUpdated);
        }

        private void FillSyncChanges(TestRailChangeCollection testRailChangeCollection)
        {
            AutomationFieldInfoIsShown = false;
            // This uses the same filtering as the Studio overload, but type-checks against the
            // TestRail REST model classes instead of the Studio types.
            var casesCreated = testRailChangeCollection.Changes.Where(c => c.Operation == Change.ChangeType.Create).Where(c => c.Item is Core.RestApi.Model.TestRailCase || c.Item is Core.RestApi.Model.TestRailSuite).Select(c => new SyncChangeViewModel(c.Item.Name));
            CreatedCases = new ObservableCollection<SyncChangeViewModel>(casesCreated);

            var casesRemoved = testRailChangeCollection.Changes.Where(c => c.Operation == Change.ChangeType.Delete).Where(c => c.Item is Core.RestApi.Model.TestRailCase || c.Item is Core.RestApi.Model.TestRailSuite).Select(c => new SyncChangeViewModel(c.Item.Name));
            RemovedCases = new ObservableCollection<SyncChangeViewModel>(casesRemoved);

            var casesUpdate = testRailChangeCollection.Changes.Where(c => c.Operation == Change.ChangeType.Update).Where(c => c.Item is Core.RestApi.Model.TestRailCase || c.Item is Core.RestApi.Model.TestRailSuite).Select(c => new SyncChangeViewModel(c.Item.Name));
            UpdatedCases = new ObservableCollection<SyncChangeViewModel>(casesUpdate);
        }

        public ObservableCollection<SyncChangeViewModel> CreatedCases
        {
            get => createdCases;
            set => SetProperty(ref createdCases, value);
        }

        public ObservableCollection<SyncChangeViewModel> UpdatedCases
        {
            get => updatedCases;
            set => SetProperty(ref updatedCases, value);
        }

        public ObservableCollection<SyncChangeViewModel> RemovedCases
        {
            get => removedCases;
            set => SetProperty(ref removedCases, value);
        }

        /// <summary>
        /// Only FillSyncChanges assigns this, so it stays false when the protected constructor is
        /// used.
        /// </summary>
        public bool AutomationFieldInfoIsShown { get; private set; }

        /// <summary>
        /// The header is rebuilt from the current list count on every read.
        /// </summary>
        public string AddedTestCasesHeader => FormatTestCasesHeader(TestRailWizardResources.ImportExportResultAddedTestCasesInfo, CreatedCases.Count);

        public string UpdatedTestCasesHeader => FormatTestCasesHeader(TestRailWizardResources.ImportExportResultUpdatedTestCasesInfo, UpdatedCases.Count);

        public string RemovedTestCasesHeader => FormatTestCasesHeader(TestRailWizardResources.ImportExportResultRemovedTestCasesInfo, RemovedCases.Count);

        /// <summary>
        /// The count fills placeholder {0} and the suffix fills {1} of the resource text.
        /// </summary>
        internal string FormatTestCasesHeader(string resourceText, int count)
        {
            // The suffix is added only when count is above one: a count of 3 gives "S", while 1 or
            // 0 give an empty suffix.
            var suffix = count > 1 ? "S" : "";
            return string.Format(resourceText, count, suffix);
        }
    }
}
