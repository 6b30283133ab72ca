using System.Collections.Generic;
using System.Windows.Input;

namespace Ranorex.Controls.Components.Controls
{
  /// <summary>
  /// One test suite of a test sequence: whether it runs, its run configuration and parameters.
  /// </summary>
  public interface ITestSuiteRunParametersViewModel
  {
    bool Enabled { get; set; }

    string TestSuite { get; }

    IEnumerable<string> RunConfigurations { get; set; }

    string SelectedRunConfiguration { get; set; }

    Dictionary<string, string> AllParameters { get; }

    ICommand MoveUp { get; }

    ICommand MoveDown { get; }

    bool CanMoveUp { get; set; }

    bool CanMoveDown { get; set; }
  }
}
