/*
 * A Ranorex user-code test module that, when run, registers two tasks to run at the end of each
 * test case: one creates a manual Jira link and one updates a Jira issue. It then subscribes to
 * the test suite monitor's TestCaseEnded event. For each ended test case it opens a variable
 * context holding the case's tags, name and id, and runs every task whose CanExecute accepts the
 * case and activity. Construction fails unless stored Jira settings exist, and the public
 * constructor resolves all dependencies from the Locator.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Core.Integration;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Testing;
using Ranorex.Core.Variables;
using Ranorex.Integrations.Jira.Api;
using Ranorex.Integrations.Jira.Services;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Integrations.Jira.Tasks;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Common.Validation;
using Ranorex.Libs.LightInject;
using static Ranorex.Libs.Services;

namespace Ranorex.Integrations.Jira
{
    [TestModule("C87D3889-8E1F-4009-B203-8BD062EF46C9", ModuleType.UserCode, 1)]
    public sealed class SetupJiraIntegration : ITestModule
    {
        /// <summary>
        /// Static so that the handler subscribed by an earlier Run, even on another instance, can
        /// be unsubscribed before the new one is added.
        /// </summary>
        private static EventHandler<TestCaseEndedEventArgs> cleanupHandler;

        private readonly IDataStore<JiraSettingsDto> dataStore;
        private readonly IJiraApi api;
        private readonly IJiraIdResolver idResolver;
        private readonly IJiraUserIdResolver jiraUserIdResolver;
        private readonly IVariableService vars;

        /// <summary>
        /// Filled by SetupRxTasks and walked by HandleTestCaseEnded.
        /// </summary>
        private readonly HashSet<ITestSuiteEntryFinishedTask> endActivityTasks =
            new HashSet<ITestSuiteEntryFinishedTask>();

        private readonly RunJiraParams jiraParams;

        public SetupJiraIntegration()
            : this(Locator.GetInstance<IDataStore<JiraSettingsDto>>(),
                Locator.GetInstance<IJiraApi>(),
                Locator.GetInstance<IJiraIdResolver>(),
                Locator.GetInstance<IJiraUserIdResolver>(),
                Locator.GetInstance<IVariableService>(),
                Locator.GetInstance<RunJiraParams>())
        {
        }

        internal SetupJiraIntegration(IDataStore<JiraSettingsDto> store, IJiraApi api, IJiraIdResolver idResolver,
            IJiraUserIdResolver jiraUserIdResolver, IVariableService vars, RunJiraParams jiraParams)
        {
            dataStore = store.CheckNotNull(nameof(store));
            this.api = api.CheckNotNull(nameof(api));
            this.idResolver = idResolver.CheckNotNull(nameof(idResolver));
            this.vars = vars.CheckNotNull(nameof(vars));
            this.jiraParams = jiraParams.CheckNotNull(nameof(RunJiraParams));

            // Settings are only checked for existence here; the tasks are given the store itself,
            // not this DTO.
            var settingsDto = store.Load();
            if (settingsDto == null)
            {
                throw new InvalidOperationException("Cannot initialize Jira module because no corresponding settings exist.");
            }

            this.jiraUserIdResolver = jiraUserIdResolver;
        }

        public void Run()
        {
            // Tasks are created before the handler is attached, so the first ended test case
            // already finds them.
            SetupRxTasks();

            var testSuiteMonitor = TestSuiteMonitorFactory.CreateMonitor();
            testSuiteMonitor.TestCaseEnded -= cleanupHandler;
            // The lambda captures this instance, so the stored handler runs the tasks of the most
            // recent Run.
            cleanupHandler = (s, e) => HandleTestCaseEnded(s, e);
            testSuiteMonitor.TestCaseEnded += cleanupHandler;
        }

        private void SetupRxTasks()
        {
            // Built on each Run from the current API and handed only to the update task.
            var jqlBuilder = new JqlBuilder(api);

            Core.RxTelemetry.Client.CoreEvents.Track(CoreEvent.JiraIntegration);
            endActivityTasks.Add(new CreateManJiraLinkTask(dataStore, idResolver, jiraParams, jiraUserIdResolver));
            endActivityTasks.Add(new UpdateJiraIssueTask(dataStore, api, vars, jqlBuilder, jiraParams));
        }

        private void HandleTestCaseEnded(object sender, TestCaseEndedEventArgs e)
        {
            // Disposing the context after the loop means the override variables exist only while
            // this test case's tasks run.
            using (SetupJiraActivityOverrideVariables(e.TestCase))
            {
                foreach (var task in endActivityTasks)
                {
                    // Each task is checked on its own, so both may run for the same test case, in
                    // the set's enumeration order.
                    if (task.CanExecute(e.TestCase, e.Activity))
                    {
                        task.Execute(e.TestCase, e.Result, e.Activity);
                    }
                }
            }
        }

        /// <summary>
        /// The GUID in the context name keeps each test case's context distinct. For an entry with
        /// Id 5 the short tag is RXTC_5, while the full tag uses GetSuperId instead.
        /// </summary>
        private IDisposable SetupJiraActivityOverrideVariables(TestSuiteEntry entry)
        {
            //
            // Add context with test case meta informations.
            //
            var variables = vars.CreateContext(new Name($"JiraTaskVars_{Guid.NewGuid()}"));
            variables.AddWithValue(WellKnownVariables.TestCaseTag, $"RXTC_{entry.GetSuperId()}");
            variables.AddWithValue(WellKnownVariables.TestCaseShortTag, $"RXTC_{entry.Id}");
            variables.AddWithValue(WellKnownVariables.TestCaseName, entry.Name);
            variables.AddWithValue(WellKnownVariables.TestCaseId, entry.Id);
            return variables;
        }
    }
}
