/*
 * Supplies overlay icons and navigation links for Ranorex Studio items that have been synchronized
 * with TestRail. Each public call loads the current SyncData from the injected data store and then
 * dispatches on the runtime type of the item. Test cases, test suites and smart folders can get an
 * icon; only test cases can get a link. An item counts as synchronized when an entry in the loaded
 * data has the same studio identifier and carries TestRail-side data. Any other object, or an
 * unsynchronized item, yields an empty Opt.
 */
using System.Drawing;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Controls;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;

namespace Ranorex.Integrations.TestRail.Controls.Services
{
    internal sealed class TestRailOverlayService : IOverlayService
    {
        private readonly IDataStore<SyncData> dataStore;

        public TestRailOverlayService(IDataStore<SyncData> dataStore)
        {
            this.dataStore = dataStore.CheckNotNull(nameof(dataStore));
        }

        public Opt<Image> GetIcon(object obj)
        {
            var data = dataStore.Load();

            switch (obj)
            {
                case RxTestCase tc:
                    return GetTestCaseIcon(tc, data);
                case RxTestSuite suite:
                    return GetTestSuiteIcon(suite, data);
                case RxSmartFolder sf:
                    return GetSmartFolderIcon(sf, data);
                default:
                    return Opt<Image>.None;
            }
        }

        public Opt<NavLink> GetNavLink(object obj)
        {
            var data = dataStore.Load();

            switch (obj)
            {
                case RxTestCase tc:
                    return GetTestCaseNavLink(tc, data);
                default:
                    return Opt<NavLink>.None;
            }
        }

        /// <summary>
        /// Finds the first sync entry whose Ranorex side has the item's studio identifier. The out
        /// value is that entry cast to T, or null when the entry is of another sync type. The
        /// return value only checks that the entry has TestRail data, so a true result does not
        /// guarantee a non-null out value.
        /// </summary>
        private static bool IsSynched<T>(RxBaseType rxItem, SyncData data, out T found)
            where T : SyncInfo
        {
            var si = data.All.FirstOrDefault(c => c.Ranorex != null && c.Ranorex.StudioIdentifier == rxItem.StudioIdentifier);
            found = si as T;
            return si?.TestRail != null;
        }

        private static Opt<Image> GetTestCaseIcon(RxTestCase tc, SyncData data)
        {
            // A test case needs both a match and a CaseSyncInfo whose TestRail side is marked
            // automated. A match of another sync type leaves info null and gives no icon.
            if (!IsSynched(tc, data, out CaseSyncInfo info) || !(info?.TestRail.IsAutomated == true))
            {
                return Opt<Image>.None;
            }

            var icon = ControlsUtil.IsDarkTheme
                ? Ranorex.Controls.Images.TestRail_IconTestCase24_DT
                : Ranorex.Controls.Images.TestRail_IconTestCase24;
            return icon.ToOpt<Image>();
        }

        private static Opt<Image> GetTestSuiteIcon(RxTestSuite suite, SyncData data)
        {
            // The out value is discarded, so any synchronized entry with this identifier shows the
            // icon, whatever its sync type.
            if (!IsSynched(suite, data, out TestSuiteSyncInfo _))
            {
                return Opt<Image>.None;
            }

            // Picks the dark or light variant from the theme flag read on each call.
            var icon = ControlsUtil.IsDarkTheme
                ? Ranorex.Controls.Images.TestRail_IconTestSuite24_DT
                : Ranorex.Controls.Images.TestRail_IconTestSuite24;
            return icon.ToOpt<Image>();
        }

        private static Opt<Image> GetSmartFolderIcon(RxSmartFolder sf, SyncData data)
        {
            // As for suites, only the match and its TestRail data are checked here, not the
            // entry's type.
            if (!IsSynched(sf, data, out SectionSyncInfo _))
            {
                return Opt<Image>.None;
            }

            var icon = ControlsUtil.IsDarkTheme
                ? Ranorex.Controls.Images.TestRail_IconSmartFolder24_DT
                : Ranorex.Controls.Images.TestRail_IconSmartFolder24;
            return icon.ToOpt<Image>();
        }

        private Opt<NavLink> GetTestCaseNavLink(RxTestCase tc, SyncData data)
        {
            // The null check on info is needed because IsSynched can return true for an entry that
            // is not a CaseSyncInfo. The link is built from the project base URI held in the same
            // loaded data.
            if (IsSynched(tc, data, out CaseSyncInfo info) && info != null)
            {
                var link = info.TestRail.GetUri(data.TestRailProject.BaseUri);
                return new NavLink(link, Resources.TestSuiteResources.IntegrationIconToolTip).ToOpt();
            }

            return Opt<NavLink>.None;
        }
    }
}
