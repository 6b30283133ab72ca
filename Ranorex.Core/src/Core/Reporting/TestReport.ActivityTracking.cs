/*
 * Maps manual begin and end calls from test code onto the ActivityStack, building the nested
 * hierarchy of suites, containers, entry iterations, setup and teardown containers and modules,
 * where each End closes the innermost open activity with a status. That status comes either from
 * an explicit TestResult through GetStatusFromTestResult, or from the current activity's own
 * status, with Pending resolved by scanning its child activities for failures. Several Begin and
 * End methods first close a leftover activity of a given type, such as an open module or iteration
 * container, so callers need not pair every call exactly. AppendReportItem attaches log items to
 * the current activity of the stack captured at Setup, under StateLock, after first forwarding
 * them to any monitor sink. The Current* properties walk up the parent chain from the current
 * activity to find the nearest activity of a requested interface type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Recorder;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using NLog;
using Ranorex.Core.Tracing;

namespace Ranorex.Core.Reporting
{
   // partial class containing the extensions for ActivityStack activity tracking
   public partial class TestReport
   {
      /// <summary>
      /// Root activity of the captured stack, set by Setup and read when the data file and JUnit
      /// report are written; null until Setup has run.
      /// </summary>
      static RootActivity root;
      /// <summary>
      /// Stack captured by Setup; while it is null, AppendReportItem stores nothing and
      /// SaveReportWithUserAbort does nothing.
      /// </summary>
      static ActivityStack rootActivityStack;
      internal static bool IsReportDirectoryFromArgs;

      /// <summary>
      /// Falls back to ActivityStack.Instance while Setup has not yet captured a stack.
      /// </summary>
      internal static ActivityStack RootActivityStack
      {
         get { return rootActivityStack ?? ActivityStack.Instance; }
      }

      // Manually start/end/erase test suites (use with caution).
      public static void BeginTestSuite(string testSuiteName, string runLabel, IDictionary<string, string> parameters)
      {
         // The new suite activity becomes current, so containers and modules begun afterwards nest
         // beneath it.
         ActivityStack.Begin(new TestSuiteActivity(testSuiteName, runLabel, parameters, null));
      }

      // Manually start/end/erase test suites (use with caution).
      public static void BeginTestSuite(string testSuiteName, string runLabel)
      {
         BeginTestSuite(testSuiteName, runLabel, null);
      }

      // Manually start/end/erase test suites (use with caution).
      public static void BeginTestSuite(string testSuiteName)
      {
         // Passes String.Empty as the run label and no parameters.
         BeginTestSuite(testSuiteName, String.Empty, null);
      }

      // Manually start/end/erase test suites (use with caution).
      public static void EndTestSuite()
      {
         ActivityStatus status;
         // A Pending current activity is resolved from its child activities, so a suite with one
         // failed child ends as Failed.
         status = GetCurrentNonPendingActivityStatus();

         // End is called twice with one status, computed once before either call from the activity
         // current at entry, so two levels of the stack close with the same status.
         ActivityStack.End(status);
         ActivityStack.End(status);
      }

      // Manually start/end/erase test suites (use with caution).
      public static void EndTestSuite(TestResult result)
      {
         // The explicit result is mapped once and used for both End calls.
         ActivityStatus status = GetStatusFromTestResult(result);
         ActivityStack.End(status);
         ActivityStack.End(status);
      }

      // Manually start/end/erase test containers (use with caution).
      public static void BeginTestCaseContainer(string containerName, string comment = null,
ActivityExecType executeType = ActivityExecType.Execute,
int iterationIndex = 1, IDictionary<string, string> dataRowOrParams = null, IDictionary<string, string> parametermasks = null, string iterationLabel = null)
      {
         // A null, empty or whitespace label falls back to the index, so iterationIndex 3 with
         // label "  " gives the label "3".
         iterationLabel = !string.IsNullOrWhiteSpace(iterationLabel)
            ? iterationLabel
            : iterationIndex.ToString();

         // BeginTestContainer closes a module that is still current before opening the container,
         // so the container does not nest inside the module.
         BeginTestContainer(containerName, TestContainerActivityType.TestCase, comment, executeType, iterationIndex, dataRowOrParams, parametermasks, iterationLabel);
      }

      // Manually start/end/erase test smart folders (use with caution).
      public static void BeginSmartFolderContainer(string containerName, string comment = null,
      ActivityExecType executeType = ActivityExecType.Execute,
      int iterationIndex = 1, IDictionary<string, string> dataRowOrParams = null, IDictionary<string, string> parametermasks = null, string iterationLabel = null)
      {
         iterationLabel = !string.IsNullOrWhiteSpace(iterationLabel)
            ? iterationLabel
            : iterationIndex.ToString();

         // Follows the same path as a test case container and differs only in the container type
         // passed on.
         BeginTestContainer(containerName, TestContainerActivityType.SmartFolder, comment, executeType, iterationIndex, dataRowOrParams, parametermasks, iterationLabel);
      }

      // Manually start/end/erase test containers (use with caution).
      public static void EndTestCaseContainer()
      {
         // EndTestContainer ends an open module first, then the container with a status derived
         // from its children.
         EndTestContainer();
      }

      // Manually start/end/erase test containers (use with caution).
      public static void EndTestCaseContainer(TestResult result)
      {
         EndTestContainer(result);
      }

      // Manually start/end/erase smart folders (use with caution).
      public static void EndSmartFolderContainer()
      {
         EndTestContainer();
      }

      // Manually start/end/erase smart folders (use with caution).
      public static void EndSmartFolderContainer(TestResult result)
      {
         EndTestContainer(result);
      }

      // Manually start/end/erase test entries (use with caution).
      public static void BeginTestEntryContainer(int iterationIndex, string entryName,
ActivityExecType executeType, TestEntryActivityType entryActivityType)
      {
         // Begins the entry container; ending it goes through EndTestEntryContainer, which may
         // close a leftover iteration container first.
         ActivityStack.Begin(new TestEntryContainerActivity(
             entryName, iterationIndex, executeType, entryActivityType
             ));
      }

      // Manually start/end/erase test entries (use with caution).
      public static void EndTestEntryContainer(TestResult result)
      {
         //Ending TestEntry Activity when activity stack current has last IteationContaierActivity and pending iteraitons, else end the stack on IterationContainerActivity.
         if (!(ActivityStack.Current is ITestIterableActivity) && ActivityStack.Current is TestEntryIterationContainerActivity)
            ActivityStack.End(GetCurrentNonPendingActivityStatus());
         // Once any leftover iteration container is closed, this End closes the entry itself with
         // the mapped result.
         ActivityStack.End(GetStatusFromTestResult(result));
      }

      // Manually start/end/erase test entries (use with caution).
      public static void EndTestEntryContainer()
      {
         //Ending TestEntry Activity when activity stack current has last IteationContaierActivity and pending iteraitons, else end the stack on IterationContainerActivity.
         if (!(ActivityStack.Current is ITestIterableActivity) && ActivityStack.Current is TestEntryIterationContainerActivity)
            ActivityStack.End(GetCurrentNonPendingActivityStatus());
         // Same sequence as the overload above, but the entry's status is derived from its own
         // status or children.
         ActivityStack.End(GetCurrentNonPendingActivityStatus());
      }

      // Manually start/end/erase test entry iteration containers (use with caution).
      public static void BeginTestEntryIterationContainer(string entryName, int iterationCount,
IterationExecType iterationExecuteType, TestEntryActivityType entryActivityType, string comment = "")
      {
         // A still-open iteration container from an earlier entry is closed before the new one
         // begins, so consecutive calls produce siblings rather than nesting.
         if (ActivityStack.Current is TestEntryIterationContainerActivity)
            ActivityStack.End(GetCurrentNonPendingActivityStatus());

         ActivityStack.Begin(new TestEntryIterationContainerActivity(
               entryName,
               comment,
               iterationCount,
               iterationExecuteType,
               entryActivityType));
      }

      // Manually start/end/erase test entry iteration containers (use with caution).
      public static void EndTestEntryIterationContainer()
      {

         // When an iteration inside the container is current, it is ended first, so the second End
         // reaches the container itself.
         if (ActivityStack.Current is ITestIterableActivity)
            ActivityStack.End(GetCurrentNonPendingActivityStatus());
         ActivityStack.End(GetCurrentNonPendingActivityStatus());
      }

      // Manually start/end/erase test entry iteration containers (use with caution).
      public static void EndTestEntryIterationContainer(TestResult result)
      {
         // Same two-step close, with only the container getting the explicit result and the
         // iteration getting its derived status.
         if (ActivityStack.Current is ITestIterableActivity)
            ActivityStack.End(GetCurrentNonPendingActivityStatus());
         ActivityStack.End(GetStatusFromTestResult(result));
      }

      // Manually start/end/erase test modules (use with caution).
      public static void BeginTestModule(string testModuleName, int iterationIndex = 1, ActivityExecType executeType = ActivityExecType.Execute)
      {
         // Calling this while another module is current ends that module first, including its
         // screenshot buffer handling, so modules become siblings.
         if (ActivityStack.Current is TestModuleActivity)
            EndTestModule();
         // The module is created with ModuleType.Unknown and no further metadata.
         ActivityStack.Begin(new TestModuleActivity(testModuleName, null, null, Testing.ModuleType.Unknown, executeType, iterationIndex));
      }

      // Manually start/end/erase test containers (use with caution).
      public static void BeginTestContainerSetup()
      {
         // The call does nothing when a setup or teardown container is already current, or when a
         // module is current.
         if (ActivityStack.Current is TestSetupTeardownContainerActivity ||
                ActivityStack.Current is TestModuleActivity)
            return;
         ActivityStack.Begin(new TestSetupTeardownContainerActivity(
            Testing.ModuleExecType.Setup
         ));
      }

      // Manually start/end/erase test containers (use with caution).
      public static void EndTestContainerSetup()
      {
         // Only a current container of type Setup is closed; a teardown container or any other
         // activity is left open.
         if (ActivityStack.Current is TestSetupTeardownContainerActivity setupTeardownContainer &&
             setupTeardownContainer.ContainerType == Testing.ModuleExecType.Setup)
            ActivityStack.End(GetCurrentNonPendingActivityStatus());
      }

      // Manually start/end/erase test containers (use with caution).
      public static void EndTestContainerSetup(TestResult result)
      {
         // Same guard as the overload above, ending the setup container with the mapped result.
         if (ActivityStack.Current is TestSetupTeardownContainerActivity setupTeardownContainer &&
            setupTeardownContainer.ContainerType == Testing.ModuleExecType.Setup)
            ActivityStack.End(GetStatusFromTestResult(result));
      }

      // Manually start/end/erase test containers (use with caution).
      public static void BeginTestContainerTeardown()
      {
         // Same guard as BeginTestContainerSetup, so a teardown container never opens inside a
         // module or another such container.
         if (ActivityStack.Current is TestSetupTeardownContainerActivity ||
                ActivityStack.Current is TestModuleActivity)
            return;
         ActivityStack.Begin(new TestSetupTeardownContainerActivity(
            Testing.ModuleExecType.Teardown
         ));
      }

      // Manually start/end/erase test containers (use with caution).
      public static void EndTestContainerTeardown()
      {
         // Only a current container of type Teardown is closed.
         if (ActivityStack.Current is TestSetupTeardownContainerActivity setupTeardownContainer &&
             setupTeardownContainer.ContainerType == Testing.ModuleExecType.Teardown)
            ActivityStack.End(GetCurrentNonPendingActivityStatus());
      }

      // Manually start/end/erase test containers (use with caution).
      public static void EndTestContainerTeardown(TestResult result)
      {
         // Same guard, ending the teardown container with the mapped result.
         if (ActivityStack.Current is TestSetupTeardownContainerActivity setupTeardownContainer &&
            setupTeardownContainer.ContainerType == Testing.ModuleExecType.Teardown)
            ActivityStack.End(GetStatusFromTestResult(result));
      }


      // Manually start/end/erase test modules (use with caution).
      public static void EndTestModule(TestResult result)
      {
         ActivityStatus status;
         status = GetStatusFromTestResult(result);
         // Buffered tracing screenshots are written into the module's items before End, while the
         // module is still the current activity of the captured stack, which is what
         // SaveLocalScreenshotBuffer looks up.
         if ((status == ActivityStatus.Failed) || (result.IsFailed()))
         {
            // The buffer is cleared afterwards, so screenshots taken in this module never carry
            // over into the next one.
            SaveLocalScreenshotBuffer();
         }

         ActivityStack.End(status);
      }

      // Manually start/end/erase test modules (use with caution).
      public static void EndTestModule()
      {
         ActivityStatus status;
         status = GetCurrentNonPendingActivityStatus();
         // The status is derived from the module's own status, so a module already marked Failed
         // by a Failure log keeps its screenshots.
         if (status == ActivityStatus.Failed)
         {
            SaveLocalScreenshotBuffer();
         }

         ActivityStack.End(status);
      }

      // Manually start/end/erase test modules (use with caution).
      public static void SetCurrentTestResult(TestResult result)
      {
         // Overwrites the status without ending the activity; a later End without a result then
         // uses this status, unless it is Pending.
         ActivityStack.Current.Status = GetStatusFromTestResult(result);
      }

      /// <summary>
      /// Searches from ActivityStack.Instance's current activity upwards; when nothing matches and
      /// the current activity is the root, the last matching child of the root is returned.
      /// </summary>
      public static ITestContainerActivity CurrentTestContainerActivity
      {
         get
         {
            return GetActivity<ITestContainerActivity>();
         }
      }

      public static ITestEntryIterationContainerActivity CurrentTestEntryIterationContainerActivity
      {
         get { return GetActivity<ITestEntryIterationContainerActivity>(); }
      }

      public static ITestIterableActivity CurrentTestIterationActivity
      {
         get
         {
            // An iterable activity qualifies only if its parent is an entry iteration container;
            // any other iterable activity is skipped and the walk goes on upwards.
            return GetActivity<ITestIterableActivity>((ITestIterableActivity ia) => { return ia.Parent is ITestEntryIterationContainerActivity; });
         }
      }

      public static ITestFolderActivity CurrentModuleGroupFolderActivity
      {
         get { return GetActivity<ITestFolderActivity>(); }
      }

      public static ITestSuiteActivity CurrentTestSuiteActivity
      {
         get { return GetActivity<ITestSuiteActivity>(); }
      }

      public static ITestModuleActivity CurrentTestModuleActivity
      {
         get { return GetActivity<ITestModuleActivity>(); }
      }

      public static ITestModuleGroupActivity CurrentTestModuleGroupActivity
      {
         get { return GetActivity<ITestModuleGroupActivity>(); }
      }


      #region Private Members

      #region Activity ReportItem Handling

      // Internal method to query the status of the current test suite.
      internal static ActivityStatus? GetCurrentTestSuiteActivityStatus()
      {
         // Returns null when there is no current TestSuite or it has no activity; callers use
         // HasValue to decide whether to finalize or to use "Unknown".
         Testing.TestSuite suite = Testing.TestSuite.Current as Testing.TestSuite;
         if (suite != null && suite.Activity != null)
         {
            return suite.Activity.Status;
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Builds the item with the time option of the current suite, and with no owner stack.
      /// </summary>
      internal static void AppendReportItem(ReportLevel level, string category, string message, bool escape, IDictionary<string, string> metaInfos, bool runtimeOnly)
      {
         AppendReportItem(new ReportItem(level, category, message, escape, metaInfos, runtimeOnly, GetReportTimeOption()));
      }

      /// <summary>
      /// Same as above, but also passes the owning stack into the item; SaveReportWithUserAbort
      /// uses this with the captured stack.
      /// </summary>
      internal static void AppendReportItem(ReportLevel level, string category, string message, bool escape, IDictionary<string, string> metaInfos, bool runtimeOnly, ActivityStack owner)
      {
         AppendReportItem(new ReportItem(level, category, message, escape, metaInfos, runtimeOnly, owner, GetReportTimeOption()));
      }

      internal static void AppendReportItem(ReportItem item)
      {

         ITestSuiteMonitorSink monitorSink;
         // The monitor sink is notified before the null check below, so it receives items even
         // when no report stack has been set up.
         if (TestSuiteMonitorFactory.TryGetMonitorSink(out monitorSink))
         {
            monitorSink.AppendedReportItem(item);
         }

         // Without a captured stack, items are neither stored nor used to update the stack, and
         // the pause section below is not entered.
         if (rootActivityStack == null)
         {
            return;
         }

         lock (StateLock)
         {
            // Prevent the display of in progress monitor in a sub application
            if (ActivityStack.Instance != rootActivityStack)
            {
               item.ShowInProgressDialog = false;
            }

            // Items go to the captured stack's current activity, not to ActivityStack.Instance's;
            // the append is done under StateLock so that a save running under the same lock never
            // prints a child list that is being changed.
            rootActivityStack.CurrentActivity.Children.Add(item);
         }

         // force a stackupdate when an ReportItem is to be rendered in the inprogress dialog
         if (item.RuntimeOnly && item.ShowInProgressDialog)
         {
            rootActivityStack.UpdateCurrent();
         }

         // Locks for report item append.
         PauseResumeServiceFactory.GetPauseResumeService().EnterPauseSection();
      }

      /// <summary>
      /// An open module is ended first with the same result, then the container it sits in.
      /// </summary>
      static void EndTestContainer(TestResult result)
      {
         if (ActivityStack.Current is TestModuleActivity)
            EndTestModule(result);
         ActivityStack.End(GetStatusFromTestResult(result));
      }

      /// <summary>
      /// Both the module and the container get statuses derived from their own state.
      /// </summary>
      static void EndTestContainer()
      {
         if (ActivityStack.Current is TestModuleActivity)
            EndTestModule();
         ActivityStack.End(GetCurrentNonPendingActivityStatus());
      }

      static void BeginTestContainer(string containerName, TestContainerActivityType activityType, string comment = null, ActivityExecType executeType = ActivityExecType.Execute, int iterationIndex = 1, IDictionary<string, string> dataRowOrParams = null, IDictionary<string, string> parametermasks = null, string iterationLabel = null)
      {
         if (ActivityStack.Current is TestModuleActivity)
            EndTestModule();

         // Repeats the label fallback, so a blank label from any caller becomes the iteration
         // index.
         ActivityStack.Begin(new TestContainerActivity(containerName, activityType, comment, executeType, iterationIndex, dataRowOrParams, parametermasks, !string.IsNullOrWhiteSpace(iterationLabel) ? iterationLabel : iterationIndex.ToString()));
      }

      /// <summary>
      /// Returns the current status unless it is Pending; for example, a Pending container with a
      /// failed child activity gives Failed, and one whose child activities all passed gives
      /// Success.
      /// </summary>
      static ActivityStatus GetCurrentNonPendingActivityStatus()
      {
         ActivityStatus status = ActivityStack.Current.Status;
         if (status == ActivityStatus.Pending)
            status = GetStatusFromTestResult(TestResult.PassIfChildrenPassed);
         return status;
      }

      /// <summary>
      /// Passed maps to Success, Failed and FailedStopped to Failed, Skipped to Ignored, and any
      /// other result leaves the Success default; only PassIfChildrenPassed looks at the current
      /// activity.
      /// </summary>
      static ActivityStatus GetStatusFromTestResult(TestResult result)
      {
         // An unexpected status is treated as "Success"
         ActivityStatus status = ActivityStatus.Success;

         if (result == TestResult.Passed)
         {
            status = ActivityStatus.Success;
         }
         else if (result == TestResult.Failed || result == TestResult.FailedStopped)
         {
            status = ActivityStatus.Failed;
         }
         else if (result == TestResult.Skipped)
         {
            status = ActivityStatus.Ignored;
         }

         if (result == TestResult.PassIfChildrenPassed)
         {
            IList<IReportItem> items = null;
            Activity current = ActivityStack.Current;

            // Only containers, iterations, setup and teardown containers, suites and the root have
            // their children inspected.
            if (current is TestContainerActivity || current is ITestIterableActivity || current is TestSetupTeardownContainerActivity || current is ITestSuiteActivity || current is RootActivity)
            {
               items = current.Children;
            }

            if (items != null)
            {
               // Only direct child activities are checked and plain report items are ignored, so a
               // failure item alone does not fail the container here.
               foreach (IReportItem item in items)
               {
                  if (item is Activity activity)
                  {
                     if (activity.Status == ActivityStatus.Failed)
                        return ActivityStatus.Failed;
                  }
               }

               // No failed child, including the case of no children at all, gives Success.
               return ActivityStatus.Success;
            }
            else if (ActivityStack.Current is TestModuleActivity)
            {
               // A module, or any activity type not listed above, also ends up as Success.
               return ActivityStatus.Success;
            }
         }
         return status;
      }
      #endregion

      /// <summary>
      /// Subscribed in Setup to the stack's Begin, Update and End events, so any change to the
      /// activity tree marks the report for the next timed save.
      /// </summary>
      static void ActivityStack_ActivityChanged(object sender, EventArgs e)
      {
         SetDirty();
      }

      /// <summary>
      /// Searches ActivityStack.Instance, which can differ from the captured root stack inside a
      /// sub application.
      /// </summary>
      static T GetActivity<T>(Predicate<T> predidcate = null) where T : class, IActivity
      {
         return GetActivity<T>(ActivityStack.Instance, predidcate);
      }

      /// <summary>
      /// After a suite has ended and the stack is back at the root, the walk finds nothing, and the
      /// fallback returns the last suite added under the root, so CurrentTestSuiteActivity still
      /// resolves.
      /// </summary>
      static T GetActivity<T>(ActivityStack stack, Predicate<T> predidcate = null) where T : class, IActivity
      {
         if (stack == null)
            return default(T);

         var current = stack.CurrentActivity;
         var result = GetActivity<T>(predidcate, current);

         if (result == null && current is RootActivity)
         {
            result = current.Children.OfType<T>().LastOrDefault();
         }

         return result;
      }

      /// <summary>
      /// Walks from the given activity through its parents and returns the first one of type T that
      /// passes the predicate, or null when the top is reached.
      /// </summary>
      static T GetActivity<T>(Predicate<T> predidcate, IActivity parent) where T : class, IActivity
      {
         T result = null;
         while (parent != null)
         {
            if (parent is T)
            {
               if (predidcate == null || predidcate((T)parent))
               {
                  result = (T)parent;
                  break;
               }
            }
            parent = parent.Parent;
         }
         return result;
      }
      #endregion


   }
}
