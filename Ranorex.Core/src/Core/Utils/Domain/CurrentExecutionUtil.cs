/*
 * Builds the texts a progress display shows for the current test run by reading the activity stack
 * obtained from a delegate. UpdateActivities walks up from the current activity to find the
 * enclosing suite, test case, module and test case iteration, then composes TitleText and
 * ExecutionText. UpdateReportItem picks the most recent report item marked for the progress dialog
 * and derives ItemText and Timeout from it. Update runs both, and each part fetches the stack
 * anew.
 */
using System;
using Ranorex.Core.Reporting;
using Ranorex.Common.Types;
using System.Collections.Generic;

namespace Ranorex.Core.Utils.Domain
{
    internal sealed class CurrentExecutionUtil
    {
        /// <summary>
        /// Invoked on every update rather than stored once, so each update sees the stack as it is
        /// at that moment.
        /// </summary>
        private readonly Func<ActivityStack> getActivityStack;
        /// <summary>
        /// Upper bound on the characters of ItemText when it falls back to the report item's
        /// message.
        /// </summary>
        private readonly int maxItemMessageLen;

        public CurrentExecutionUtil(Func<ActivityStack> getActivtiyStack, int maxItemMessageLength)
        {
            getActivityStack = getActivtiyStack;
            maxItemMessageLen = maxItemMessageLength;
        }

        public Opt<string> TitleText { get; private set; }
        public string ExecutionText { get; private set; }
        public string ItemText { get; private set; }
        public Opt<ReportItem> ReportItem { get; private set; }
        public int Timeout { get; private set; }

        private Opt<TestSuiteActivity> TestSuite { get; set; }
        private Opt<TestCaseActivity> TestCase { get; set; }
        private Opt<TestModuleActivity> Module { get; set; }
        private Opt<TestIterationActivity> Iteration { get; set; }

        public void Update()
        {
            UpdateReportItem();
            UpdateActivities();
        }

        public void UpdateActivities()
        {
            var stack = getActivityStack();
            FindActivities(stack.CurrentActivity);
            UpdateTexts(stack);
        }

        public void UpdateReportItem()
        {
            var stack = getActivityStack();
            FindReportItem(stack.CurrentActivity);
            UpdateItemText();
        }

        /// <summary>
        /// Walks from act up through Parent links and returns the first activity whose runtime type
        /// equals type exactly, so subclasses do not match. It returns null if the chain ends
        /// without a match.
        /// </summary>
        private static Activity FindAncestorActivity(Type type, Activity act)
        {
            var currentActivity = act;
            do
            {
                if (currentActivity.GetType() == type)
                {
                    return currentActivity;
                }
                currentActivity = currentActivity.Parent;
            }
            while (currentActivity != null);
            return null;
        }

        private void UpdateItemText()
        {
            // Reset first, so with no report item ItemText stays empty, while Timeout keeps its
            // previous value.
            ItemText = string.Empty;
            ReportItem.HasValueThen(reportItem =>
            {
                string fullItemName;
                if (reportItem.MetaInfos.TryGetValue("fullname", out fullItemName) &&
                    !string.IsNullOrEmpty(fullItemName))
                {
                    // For example, a full name of "App.Form.Button" splits into three parts and
                    // gives "Searching item 'Button' in 'Form'". A name without dots gives just
                    // "Searching item 'Button'".
                    var names = fullItemName.Split('.');
                    var parentInText = names.Length >= 2
                        ? " in '" + names[names.Length - 2] + "'"
                        : "";
                    ItemText = "Searching item '" + names[names.Length - 1] + "'" + parentInText;
                }
                else
                {
                    var message = reportItem.Message ?? string.Empty;
                    // For example, with a limit of 100, a 150-character message is cut to its
                    // first 100 characters.
                    ItemText = message.Length > maxItemMessageLen
                        ? message.Substring(0, maxItemMessageLen) : message;
                }

                // Timeout stays -1 when there is no "timeout" meta info. A present but unparsable
                // value yields 0, because int.TryParse writes zero when it fails.
                var to = -1;
                string timeOut;
                if (reportItem.MetaInfos.TryGetValue("timeout", out timeOut))
                {
                    int.TryParse(timeOut, out to);
                }
                Timeout = to;
            });
        }

        private void UpdateTexts(ActivityStack stack)
        {
            // Cleared on every call, so the title only appears while a test suite activity is
            // found.
            TitleText = Opt.From((string)null);
            TestSuite.HasValueThen(ts => { TitleText = Opt.From("Executing '" + ts.TestSuiteName + "'"); });
            TestCase.HasValueThen(tc =>
            {
                var iterationText = string.Empty;
                Iteration.HasValueThen(
                    i =>
                    {
                        // For example, iteration index 2 of a test case with 5 ranged data rows
                        // gives " (2/5)", and with a module the result reads "Login (2/5) /
                        // OpenBrowser".
                        int tableCount = tc.TestCaseNode.GetRangedDataRowCount();
                        iterationText = " (" + i.Index + "/" + tableCount + ")";
                    });
                Module.HasValueThen(
                    module => { ExecutionText = tc.TestCaseName + iterationText + " / " + module.TestModuleName; });
                Module.NoValueThen(() => { ExecutionText = tc.TestCaseName + iterationText; });
            });
            // If neither a test case, a module nor a standalone name is found, ExecutionText keeps
            // the value from the previous update.
            TestCase.NoValueThen(() =>
            {
                Module.HasValueThen(module => { ExecutionText = module.TestModuleName; });
                Module.NoValueThen(
                    // A standalone module (not inside a Test Case) does not have a Module activity.
                    // In this case we use the name saved inside the root activity.
                    () =>
                    {
                        var stalone = stack.RootActivityInternal.StandaloneModuleName;
                        if (stalone != null)
                        {
                            ExecutionText = stalone;
                        }
                    });
            });
        }

        private void FindReportItem(Activity act)
        {
            ReportItem repItem = null;
            // The children list is read under the report's state lock so it is scanned under the
            // same lock that guards the report state.
            lock (TestReport.StateLock)
            {
                IList<IReportItem> ch = act.Children;
                // Scans from the last child backwards, so the newest qualifying report item wins.
                // Children that are not ReportItem, or that are hidden from the progress dialog,
                // are skipped.
                for (int i = ch.Count - 1; i >= 0; i--)
                {
                    var item = ch[i] as ReportItem;
                    if (item == null || !item.ShowInProgressDialog) continue;
                    repItem = item;
                    break;
                }
            }
            ReportItem = Opt.From (repItem);
        }

        private void FindActivities(Activity act)
        {
            TestSuite = Opt.From((TestSuiteActivity)FindAncestorActivity(typeof(TestSuiteActivity), act));
            TestCase = Opt.From((TestCaseActivity)FindAncestorActivity(typeof(TestCaseActivity), act));
            Module = Opt.From((TestModuleActivity)FindAncestorActivity(typeof(TestModuleActivity), act));
            var iterationCandidate = (TestIterationActivity)FindAncestorActivity(typeof(TestIterationActivity), act);
            // An iteration is kept only when its direct parent is the found test case activity. An
            // iteration nested elsewhere, such as under a module, is discarded and adds no "(n/m)"
            // text.
            Iteration = Opt.From(iterationCandidate != null && iterationCandidate.Parent == TestCase.Value
                ? iterationCandidate
                : null);
        }
    }
}
