using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JiraServerStandIn;
using Newtonsoft.Json.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Libs.LightInject;
using Xunit;

namespace Ranorex.Integrations.Jira.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// The setup module of the integration in a test run, as the runner joins it, against the tracker's stand-in.
    /// </summary>
    public class EndOfTestCaseTests : IDisposable
    {
        /// <summary>
        /// Static, so the single report is shared by every test and instance in the process; the
        /// lock guards the flag that records it.
        /// </summary>
        private static readonly object ReportLock = new object();
        private static bool reportStarted;
        private readonly JiraServer server = new JiraServer("tester", "s3cret", "Open", "In Progress", "Closed");

        public EndOfTestCaseTests()
        {
            // Adds project RX with the issue types Bug and Task.
            server.AddProject("RX", "Regression", "Bug", "Task");
            Bootstrapper.SetupCore();
            // Runs after SetupCore, because it stores the settings through the service locator.
            SaveSettings();
        }

        public void Dispose()
        {
            server.Dispose();
            Libs.Services.Locator.GetInstance<IDataStore<JiraSettingsDto>>().Destroy();
        }

        [Fact]
        public void AFailedTestCaseGetsAnIssueThatIsClosedWhenItPassesAndReopenedWhenItFailsAgain()
        {
            StartRun("tester", "s3cret");
            var login = new TestCaseNode { Name = "Login" };

            // The first failure creates one issue, with status Open and type Bug.
            RunTestCase(login, TestResult.Failed, "Password field not found");
            var issue = Assert.Single(server.Issues);
            Assert.Equal("Open", Field(issue, "status"));
            Assert.Equal("Bug", Field(issue, "issuetype"));
            Assert.Equal("Ranorex test case Login", (string)issue["fields"]["summary"]);
            var description = (string)issue["fields"]["description"];
            Assert.StartsWith("RXTC_", description);
            Assert.Contains("Password field not found", description);

            // another test case is not matched by the search: it gets its own issue
            RunTestCase(new TestCaseNode { Name = "Logout" }, TestResult.Failed, "Menu missing");
            Assert.Equal(2, server.Issues.Count);

            // A pass of the same test case closes its issue.
            RunTestCase(login, TestResult.Passed, null);
            Assert.Equal("Closed", Field(server.Issues.Single(i => (string)i["key"] == (string)issue["key"]), "status"));

            RunTestCase(login, TestResult.Failed, "Password field disabled");
            var reopened = server.Issues.Single(i => (string)i["key"] == (string)issue["key"]);
            Assert.Equal("Open", Field(reopened, "status"));
            Assert.Contains("Password field disabled", (string)reopened["fields"]["description"]);
            // A second failure reopens the existing issue and adds the new failure text, instead
            // of creating a third issue.
            Assert.Equal(2, server.Issues.Count);
        }

        [Fact]
        public void AFailedTestCaseGetsALinkForCreatingAnIssueByHandInItsReport()
        {
            // The issue updates are switched off and the link switched on, and the settings are
            // saved before StartRun, so the setup module sees them.
            var settings = JiraSettings.FromDto(Libs.Services.Locator.GetInstance<IDataStore<JiraSettingsDto>>("KeepVariablesJiraDataStore").Load());
            settings.UpdateIssueSettings.Enabled = false;
            settings.CreateLinkSettings.Enabled = true;
            Libs.Services.Locator.GetInstance<IDataStore<JiraSettingsDto>>("KeepVariablesJiraDataStore").Save(settings.ToDto());
            StartRun("tester", "s3cret");

            var failed = RunTestCase(new TestCaseNode { Name = "Checkout" }, TestResult.Failed, "Cart empty");
            var passed = RunTestCase(new TestCaseNode { Name = "Search" }, TestResult.Passed, null);

            var project = server.Projects.Single();
            var bug = project["issueTypes"].Single(t => (string)t["name"] == "Bug");
            // The summary's spaces become "+" and each "+" is escaped again as %2B; the comparison
            // ignores case.
            Assert.Equal($"{server.Url}CreateIssueDetails!init.jspa?pid={project["id"]}&issuetype={bug["id"]}&summary=Ranorex%2Btest%2Bcase%2BCheckout",
                failed.CustomProperties["JiraManControlLink"], ignoreCase: true);
            Assert.False(passed.CustomProperties.ContainsKey("JiraManControlLink"));
            // With the issue updates off, no issue is created for either test case.
            Assert.Empty(server.Issues);
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndNoIssueIsCreated()
        {
            StartRun("tester", "wrong");

            RunTestCase(new TestCaseNode { Name = "Login" }, TestResult.Failed, "Password field not found");

            Assert.Empty(server.Issues);
            Assert.True(server.RefusedRequests > 0);
        }

        private void SaveSettings()
        {
            // as the wizard leaves them: the default template with the chosen project and issue type
            var settings = JiraSettings.CreateNewProjectDefaultSettings();
            settings.ServerUrl = server.Url;
            settings.ProjectKey = new Name("RX");
            // The template named by CreationTemplate gets the project key and the issue type Bug;
            // the links use Bug as well.
            var template = settings.GetTemplate(settings.UpdateIssueSettings.CreationTemplate);
            template.AddOrUpdateField(new Name("project"), new Dictionary<string, object> { { "key", "RX" } });
            template.IssueType = new Name("Bug").ToOpt();
            settings.CreateLinkSettings.IssueType = new Name("Bug");
            settings.UpdateIssueSettings.Enabled = true;
            settings.UpdateIssueSettings.OpenState = new Name("Open");
            settings.UpdateIssueSettings.ClosedState = new Name("Closed");
            Libs.Services.Locator.GetInstance<IDataStore<JiraSettingsDto>>("KeepVariablesJiraDataStore").Save(settings.ToDto());
        }

        private static void StartRun(string user, string password)
        {
            // the runner's parameters /jirauser and /jirapass, then the module as a test suite runs it
            Libs.Services.Locator.RegisterInstance(RunJiraParams.Parse(new Dictionary<string, string>
            {
                { "jirauser", user }, { "jirapass", password }
            }));
            // Registering the parameters first matters, because the module reads them when it
            // runs.
            new SetupJiraIntegration().Run();
        }

        private Activity RunTestCase(TestCaseNode testCase, TestResult result, string failure)
        {
            // one report and test suite for the process, as in a run with many test cases
            lock (ReportLock)
            {
                if (!reportStarted)
                {
                    // The report log goes to "JiraRun/Run.rxlog" under the test binaries' folder.
                    TestReport.Setup(ReportLevel.Info, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JiraRun", "Run.rxlog"), false, false, Duration.Zero);
                    TestReport.BeginTestSuite("Suite");
                    reportStarted = true;
                }
            }

            TestReport.BeginTestCaseContainer(testCase.Name);
            // Read inside the container, so this is the test case's own activity, where the
            // integration puts its custom properties.
            var activity = ActivityStack.Current;
            if (failure != null)
                Report.Failure("Validation", failure);
            else
                Report.Success("Validation", "Logged in");
            TestReport.EndTestCaseContainer();
            // The sink is notified after the container is closed, and this call triggers the
            // integration's handling of the result.
            Libs.Services.Locator.GetInstance<ITestSuiteMonitorSink>().TestCaseFinished(testCase, result);
            return activity;
        }

        private static string Field(JObject issue, string name)
        {
            // Reads the name of an issue field that is an object, such as its status or issue
            // type.
            return (string)issue["fields"][name]["name"];
        }
    }
}
