/*
 * Design-time result panel whose updated, created and removed lists each get their own collection,
 * built from a separate call to GetTestCases.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DesignTime
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal sealed class ResultControlDesignTimeViewModel : ResultControlViewModel
    {
        public ResultControlDesignTimeViewModel()
        {
            this.UpdatedCases = new ObservableCollection<SyncChangeViewModel>(GetTestCases());
            this.CreatedCases = new ObservableCollection<SyncChangeViewModel>(GetTestCases());
            this.RemovedCases = new ObservableCollection<SyncChangeViewModel>(GetTestCases());
        }

        private static IEnumerable<SyncChangeViewModel> GetTestCases()
        {
            List<SyncChangeViewModel> list = new List<SyncChangeViewModel>();

            // The loop bound is inclusive, so 11 entries are made, and each label ends with i from
            // 0 to 10.
            for (int i = 0; i <= 10; i++)
                list.Add(new SyncChangeViewModel($"TestCase 00{i}"));
            
            return list;
        }
    }
}
