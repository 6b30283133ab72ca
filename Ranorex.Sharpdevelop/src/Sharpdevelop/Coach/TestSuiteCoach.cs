using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;

namespace Ranorex.Sharpdevelop.Coach
{
  /// <summary>
  ///  This class contains all coaching used for a testsuite
  /// </summary>
  internal class TestSuiteCoach : IFileCoach
  {
    public const int AllowedComplexityDepth = 2;

    /// <summary>
    /// Order sets priority: RunCoachingOnAction returns only the first hint, so an earlier check
    /// hides any later one.
    /// </summary>
    private readonly List<Func<TestSuite, Opt<CoachResult>>> coachingOnSaveFunctions = new List<Func<TestSuite, Opt<CoachResult>>>() {
      SuggestRunConfigurations,
      SuggestDescription,
      RenameDataSources,
      SuggestReducingComplexity,
      SuggestAddingSetupTeardown
    };
    private readonly List<Func<TestSuite, Opt<CoachResult>>> coachingOnCloseFunctions = new List<Func<TestSuite, Opt<CoachResult>>>()
    {
      EmptyTestContainers
    };

    private readonly string fileName;

    public TestSuiteCoach(string filename)
    {
      this.fileName = filename;
    }

    public Opt<CoachResult> DoCoachingOnSave()
    {
      // The suite is read again from the file on every call, so the checks see the saved state,
      // not the editor's.
      return RunCoachingOnAction(TestSuite.CreateFromFile(fileName), coachingOnSaveFunctions);
    }

    public Opt<CoachResult> DoCoachingOnClose()
    {
      return RunCoachingOnAction(TestSuite.CreateFromFile(fileName), coachingOnCloseFunctions);
    }

    private static Opt<CoachResult> SuggestAddingSetupTeardown(TestSuite testSuite)
    {
      // Only top-level test case nodes are checked, and the first one not wrapped gives the hint.
      foreach (TestCaseNode testCaseNode in testSuite.Children.OfType<TestCaseNode>())
      {
        if (!IsTestCaseWrappedInSetupOrTeardown(testCaseNode))
        {
          return Opt.From(new CoachResult(RxCoachNotifications.SuggestSetupTeardownNoti));
        }
      }
      return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> SuggestReducingComplexity(TestSuite testSuite)
    {
      foreach (TestCaseNode currentTcn in testSuite.Children.OfType<TestCaseNode>())
      {
        // Conditions and data sources are counted in separate passes. Two nested conditions plus
        // two nested data sources do not add up to a hint.
        if (HasSubtreeReachedComplexityThreshold(currentTcn, (TestCaseNode tcn) => ((IConditionContainer)tcn).HasCondition, 0))
        {
          return Opt.From(new CoachResult(RxCoachNotifications.TestSuiteComplexNoti));
        }

        if (HasSubtreeReachedComplexityThreshold(currentTcn, (TestCaseNode tcn) => tcn.DataSource != null, 0))
        {
          return Opt.From(new CoachResult(RxCoachNotifications.TestSuiteComplexNoti));
        }
      }

      return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> RenameDataSources(TestSuite testSuite)
    {
      if (testSuite.DataConnectorManager.DataConnectors.Any(ds => ds.Name.StartsWith("NewConnector")))
      {
        return Opt.From(new CoachResult(RxCoachNotifications.DefaultDataSourceNoti));
      }

      return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> SuggestDescription(TestSuite testSuite)
    {
      // OfExactType leaves out types derived from TestCaseNode.
      var testCaseNodeList = testSuite.GetAllTestSuiteEntries().OfExactType<TestCaseNode>().ToList();
      int itemsWithDescription = 0;

      foreach (TestCaseNode tcNode in testCaseNodeList)
      {
        if (!string.IsNullOrEmpty(tcNode.Comment))
        {
          itemsWithDescription++;
        }
      }
      // Dividing as a double keeps the half exact. With 5 test cases, 2 described gives 2.5 > 2
      // and a hint, while 3 described gives none. An empty suite gives 0 > 0 and no hint.
      if (testCaseNodeList.Count / 2D > itemsWithDescription)
      {
        return Opt.From(new CoachResult(RxCoachNotifications.SuggestDescriptionNoti));
      }
      return Opt<CoachResult>.None;
    }

    /// <summary>
    /// Runs coaching methods on <see cref="TestSuite" />
    /// </summary>
    /// <remarks>
    /// This function will run a user provided composition of coaching functions on a testsuite
    /// </remarks>
    /// <param name="testSuite">testsuite to run coaching on</param>
    /// <param name="actionList">list containing coaching functions to use</param>
    /// <returns>Returns <see cref="CoachResult"/> if user notification set needed</returns>
    internal static Opt<CoachResult> RunCoachingOnAction(TestSuite testSuite, List<Func<TestSuite, Opt<CoachResult>>> actionList)
    {
      // Stops at the first function that gives a result, so later functions are not run at all.
      foreach (var coachingFunction in actionList)
      {
        var res = coachingFunction(testSuite);
        if (res.HasValue)
        {
          return res;
        }
      }
      return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> SuggestRunConfigurations(TestSuite testSuite)
    {
      // The hint is only given when there is at most one run configuration and some container is
      // unchecked.
      if (testSuite.RunConfigurations.Count <= 1)
      {
        if (testSuite.GetAllTestSuiteEntries()
                     .OfType<ITestContainer>()
                     .Any(tcn => !tcn.Checked))
        {
          return Opt.From(new CoachResult(RxCoachNotifications.SuggestRunConfigNoti));
        }
      }
      return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> EmptyTestContainers(TestSuite testSuite)
    {
      // Test case nodes at any depth count, and a single one with no children is enough for a
      // hint.
      if (!testSuite.GetAllTestSuiteEntries().OfType<TestCaseNode>().Any(tc => tc.Children.Count == 0))
      {
        return Opt<CoachResult>.None;
      }

      return Opt.From(new CoachResult(RxCoachNotifications.EmptyTestContainersNoti));
    }

    /// <summary>
    /// Checks if TestCaseNode has a conditionCount > 2
    /// </summary>
    /// <remarks>
    /// This function is to check if a TestCaseNode reached a complexity
    /// where reducing its complexity would be advised.
    /// This indentifies testcases with many nested conditions or data sources.
    /// </remarks>
    /// <param name="testCaseNode">test case node to get information from</param>
    /// <param name="condition">lambda expression for deciding to increase conditionCount</param>
    /// <param name="conditionCount">condition count variable</param>
    /// <returns>Returns <see cref="bool"/> as the information to the node in the tree</returns>
    private static bool HasSubtreeReachedComplexityThreshold(TestCaseNode testCaseNode, Func<TestCaseNode, bool> condition, int conditionCount)
    {
      if (condition(testCaseNode))
      {
        conditionCount++;
      }

      // The count passes down by value, so it counts matching nodes along one root-to-leaf path
      // and never adds up siblings. Example: matches at depths 0, 1 and 2 give 3 > 2, which
      // returns true.
      if (conditionCount > AllowedComplexityDepth)
      {
        return true;
      }

      foreach (var tcn in testCaseNode.Children.OfType<TestCaseNode>())
      {
        if (HasSubtreeReachedComplexityThreshold(tcn, condition, conditionCount))
        {
          return true;
        }
      }
      return false;
    }

    private static bool IsTestCaseWrappedInSetupOrTeardown(TestSuiteEntryContainer testCaseNode)
    {
      if (testCaseNode.Children.Any(c => c is SetupNode || c is TearDownNode))
      {
        return true;
      }

      if (!testCaseNode.Children.OfType<TestCaseNode>().Any()) { return false; }

      foreach (TestCaseNode tcn in testCaseNode.Children.OfType<TestCaseNode>())
      {
        if (!IsTestCaseWrappedInSetupOrTeardown(tcn)) { return false; }
      }
      return true;
    }
  }
}
