/*
 * Supplies fixed sample data for a test sequence view: a collection of three default run-parameter
 * rows, an error message that is always null, and a save method that does nothing. The collection
 * is filled once in the constructor.
 */
using System.Collections.ObjectModel;

namespace Ranorex.Controls.Components.Controls.DesignTime
{
  public class TestSequenceViewModel : ITestSequenceViewModel
  {
    public ObservableCollection<ITestSuiteRunParametersViewModel> TestSuiteRunParameterViewModels { get; }

    public string ErrorMessage
    {
      get { return null; }
    }

    public void SaveCurrentConfiguration()
    {
    }

    public TestSequenceViewModel()
    {
      TestSuiteRunParameterViewModels = new ObservableCollection<ITestSuiteRunParametersViewModel>
      {
        new TestSuiteRunParametersViewModel(),
        new TestSuiteRunParametersViewModel(),
        new TestSuiteRunParametersViewModel()
      };
    }
  }
}
