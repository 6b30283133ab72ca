using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Localization;

namespace Ranorex.Dex.Client.Panel.Views
{
  /// <summary>
  /// Interaction logic for AgentsListView.xaml
  /// </summary>
  public partial class AgentsListView
  {
    /// <summary>
    /// .ctor
    /// </summary>
    public AgentsListView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Uses the <see cref="FontWeights.Bold"/> for displaying a TestSuiteInfo that is a multiple test suite entry.
    /// </summary>
    /// <param name="value">The value to interpret. Must be <see cref="TestProjectInfo"/>, otherwise will cause <see cref="FontWeights.Regular"/> to be used.</param>
    /// <returns><see cref="FontWeights.Bold"/> if the <paramref name="value"/> is of type multiple testsuite, otherwise regular.</returns>
    public static FontWeight ItalicWhenMultipleTestSuites(object value)
    {
      return IsMultipleTestSuite(value)
        ? FontWeights.Bold
        : FontWeights.Regular;
    }

    /// <summary>
    /// Makes the control visible only when value represents a multiple test suite entry.
    /// </summary>
    /// <param name="value">A value that could represent multiple test suite entry.</param>
    /// <returns><see cref="Visibility.Visible"/> if value is a multiple test suite entry, otherwise <see cref="Visibility.Collapsed"/>.</returns>
    public static Visibility VisibleWhenMultipleTestSuites(object value)
    {
      return IsMultipleTestSuite(value)
        ? Visibility.Visible
        : Visibility.Collapsed;
    }

    public static Visibility VisibleWhenSingleTestSuite(object value)
    {
      return IsMultipleTestSuite(value)
        ? Visibility.Collapsed
        : Visibility.Visible;
    }

    public static bool HasRunConfigs(object value)
    {
      var testProjectInfoOpt = value as Opt<TestProjectInfo>?;
      if (testProjectInfoOpt == null)
        return false;
      if (!testProjectInfoOpt.Value.HasValue)
        return false;
      return testProjectInfoOpt.Value.Value.RunConfigs.Count > 0;
    }

    public static List<RunConfigInfo> ProjectToRunConfigs(object value)
    {
      var testProjectInfoOpt = value as Opt<TestProjectInfo>?;
      if (testProjectInfoOpt == null)
        return new List<RunConfigInfo>();
      if (!testProjectInfoOpt.Value.HasValue)
        return new List<RunConfigInfo>();
      return testProjectInfoOpt.Value.Value.RunConfigs;
    }

    public static RunConfigInfo RunConfigInfoOptToValue(object value)
    {
      return ConvertOpt<RunConfigInfo>(value);
    }

    public static Opt<RunConfigInfo> RunConfigInfoOptToValueBack(object value)
    {
      return ConvertOptBack<RunConfigInfo>(value);
    }

    public static TestProjectInfo ProjectInfoOptToValue(object value)
    {
      return ConvertOpt<TestProjectInfo>(value);
    }

    public static Opt<TestProjectInfo> ProjectInfoOptToValueBack(object value)
    {
      return ConvertOptBack<TestProjectInfo>(value);
    }

    /// <summary>
    /// Helps to determine whether value represents an entry inside multiple test suite combo box.
    /// </summary>
    /// <param name="value">A value that could represent multiple test suite entry.</param>
    /// <returns>true if value is <see cref="TestProjectInfo"/> and doesn't have a <see cref="TestProjectInfo.TestSuiteFileName"/> value.</returns>
    private static bool IsMultipleTestSuite(object value)
    {
      var testProjectInfo = value as TestProjectInfo;
      return (testProjectInfo != null) && (testProjectInfo.TestSuiteFileName.HasValue == false);
    }

    private static T ConvertOpt<T>(object value)
    {
      var optValue = value as Opt<T>?;
      if (optValue == null)
        return default(T);
      if (!optValue.Value.HasValue)
        return default(T);
      return optValue.Value.Value;
    }

    private static Opt<T> ConvertOptBack<T>(object value)
    {
      return Opt.From((T)value);
    }

    private void ClearFilterButton_Click(object sender, RoutedEventArgs e)
    {
      FilterBox.Text = string.Empty;
    }
    
    private void HandleFilterBoxKeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        FilterBox.Text = string.Empty;
      }
    }
  }
}
