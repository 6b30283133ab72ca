/*
 * View model for one row in a test sequence, wrapping a TestSuiteRunParameters object. Enabled and
 * SelectedRunConfiguration read and write straight through to that object and raise
 * PropertyChanged, so edits land in the configuration at once. The move commands run the callbacks
 * passed in by the owner, while their can-execute state comes from CanMoveUp and CanMoveDown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ranorex.Common.Validation;
using Ranorex.Core.Testing;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Components.Controls
{
  public sealed class TestSuiteRunParametersViewModel : ViewModel, ITestSuiteRunParametersViewModel
  {
    private readonly TestSuiteRunParameters configuration;
    private readonly DelegateCommand moveUp;
    private readonly DelegateCommand moveDown;

    public bool Enabled
    {
      get { return configuration.Enabled; }
      set
      {
        configuration.Enabled = value;
        OnPropertyChanged("Enabled");
      }
    }

    public string TestSuite
    {
      get { return configuration.TestSuite; }
    }

    public IEnumerable<string> RunConfigurations { get; set; }

    public string SelectedRunConfiguration
    {
      get { return configuration.RunConfig; }
      set
      {
        configuration.RunConfig = value;
        OnPropertyChanged("SelectedRunConfiguration");
      }
    }

    public Dictionary<string, string> AllParameters
    {
      get { return configuration.Parameters; }
    }


    public ICommand MoveUp
    {
      get { return moveUp; }
    }

    public ICommand MoveDown
    {
      get { return moveDown; }
    }

    /// <summary>
    /// Setting either flag notifies the bound property and then raises CanExecuteChanged, so
    /// command-bound buttons re-query the lambdas built in the constructor.
    /// </summary>
    private bool canMoveUp = true;
    public bool CanMoveUp
    {
      get { return canMoveUp; }
      set
      {
        SetProperty(ref canMoveUp, value, "CanMoveUp");
        moveUp.RaiseCanExecuteChanged();
      }
    }

    private bool canMoveDown = true;
    public bool CanMoveDown
    {
      get { return canMoveDown; }
      set
      {
        SetProperty(ref canMoveDown, value, "CanMoveDown");
        moveDown.RaiseCanExecuteChanged();
      }
    }

    /// <summary>
    /// The config argument is checked with CheckNotNull before it is stored; each command's
    /// can-execute lambda reads the current flag on every query rather than capturing a value.
    /// </summary>
    public TestSuiteRunParametersViewModel(TestSuiteRunParameters config, Action<object> moveUp, Action<object> moveDown)
    {
      config.CheckNotNull("config");

      this.configuration = config;
      this.moveUp = new DelegateCommand(moveUp, _ => CanMoveUp);
      this.moveDown = new DelegateCommand(moveDown, _ => CanMoveDown);
    }
  }
}
