/*
 * Supplies fixed values for one run-parameter row without any real configuration: a constant suite
 * name, null parameters and commands, and settable flags and run-configuration choices with
 * defaults. Enabled and CanMoveDown start true, CanMoveUp starts false, and "RunConfig" is
 * preselected from the two listed names.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ranorex.Mvvm;

namespace Ranorex.Controls.Components.Controls.DesignTime
{
  public sealed class TestSuiteRunParametersViewModel : ViewModel, ITestSuiteRunParametersViewModel
  {
    public string TestSuite
    {
      get { return "TestSuite"; }
    }

    public Dictionary<string, string> AllParameters
    {
      get { return null; }
    }

    public ICommand MoveUp
    {
      get { return null; }
    }

    public bool CanMoveUp { get; set; }

    public ICommand MoveDown
    {
      get { return null; }
    }

    public bool Enabled { get; set; } = true;

    public IEnumerable<string> RunConfigurations { get; set; } = new List<string> { "RunConfig", "OtherRunConfig" };

    public string SelectedRunConfiguration { get; set; } = "RunConfig";

    public bool CanMoveDown { get; set; } = true;
  }
}
