using System.Collections.ObjectModel;

namespace Ranorex.Controls.Components.Controls
{
  /// <summary>
  /// The test suites of a test sequence, in run order.
  /// </summary>
  public interface ITestSequenceViewModel
  {
    ObservableCollection<ITestSuiteRunParametersViewModel> TestSuiteRunParameterViewModels { get; }

    string ErrorMessage { get; }

    void SaveCurrentConfiguration();
  }
}
