using System;
using System.Linq;
using System.Net;
using System.Security;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Core;
using Ranorex.Core.Telemetry;
using Ranorex.Integrations.Services.Connection.ViewModels;
using Ranorex.Integrations.TestRail.Controls.ViewModels;
using Ranorex.Integrations.TestRail.Controls.ViewModels.Connection;
using Ranorex.Core.Reporting;
using Ranorex.Core.Reporting.Activities.Integrations;
using Ranorex.Integrations.TestRail.Core.Extensions;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Libs.LightInject;
using Xunit;
using Server = TestRailServer.TestRailServer;

namespace Ranorex.Integrations.TestRail.Tests
{
    /// <summary>
    /// The TestRail integration against the stand-in server, composed as a test run composes it
    /// (the core's locator with the integration's composition root). One class: the tests share the
    /// process-wide locator and the sync data file beside the test assembly.
    /// </summary>
    public class TestRailIntegrationTests : IDisposable
    {
        private const string User = "tester@example.com";
        private const string Password = "s3cret";

        /// <summary>
        /// Static, so a Solution set by one test stays visible to later tests; each test that needs
        /// a particular solution, or none, sets it itself.
        /// </summary>
        private static readonly StudioHost studio = new StudioHost();
        private readonly Server server;

        /// <summary>
        /// Runs once per process, before any test; both instances are registered before
        /// Bootstrapper.SetupCore, so they are already in the locator when the core is set up.
        /// </summary>
        static TestRailIntegrationTests()
        {
            // the studio stands where the IDE hands in its own; without it the core registers one with no solution
            Libs.Services.Locator.RegisterInstance<IIntegrationStudioService>(studio);
            Libs.Services.Locator.RegisterInstance<IPropertyService>(new PropertyHost());
            Bootstrapper.SetupCore();
        }

        /// <summary>
        /// Each test gets a new started server, and any sync data left by an earlier test is
        /// destroyed before the test saves or exports its own.
        /// </summary>
        public TestRailIntegrationTests()
        {
            server = new Server(User, Password).Start();
            Store.Destroy();
            // no server URL stored by an earlier test's sign-in: the wizard's sign-in form starts empty
            Libs.Services.Locator.GetInstance<IPropertyService>().Set("TestRail.ServerUrl", string.Empty);
        }

        /// <summary>
        /// Destroys the sync data first and then stops the server, so the next test begins with no
        /// stored links to ids from this server.
        /// </summary>
        public void Dispose()
        {
            Store.Destroy();
            server.Dispose();
        }

        /// <summary>
        /// Resolved from the locator on every use rather than cached, so it is the store instance
        /// the integration itself uses.
        /// </summary>
        private static IDataStore<SyncData> Store => Libs.Services.Locator.GetInstance<IDataStore<SyncData>>();

        /// <summary>
        /// Builds a SecureString from plain text by way of NetworkCredential's SecurePassword,
        /// which is what the API wrapper and the reporting factory take.
        /// </summary>
        private static SecureString Secure(string text) => new NetworkCredential(string.Empty, text).SecurePassword;

        [Fact]
        public void ReportingService_PostsResultsOfAReportToANewRun()
        {
            // a project with a suite and an automated case on the server, linked to a studio suite in the sync data
            var api = TestRailApiWrapper.Create(server.BaseUri, User, Secure(Password));
            var project = api.AddProjectAsync(new Project { Name = "Shop", Suite_mode = 3 }).Result;
            var suite = api.AddSuiteAsync(new TestRailProjectId(project.Id.Value), new Suite { Name = "Smoke" }).Result;
            var section = api.AddSectionAsync(new TestRailProjectId(project.Id.Value), new Section { Name = "Smoke", Suite_id = suite.Id }).Result;
            var passing = api.AddCaseAsync(new TestRailSectionId(section.Id.Value), new Case { Title = "Login", Custom_automation_type = 1 }).Result;
            var failing = api.AddCaseAsync(new TestRailSectionId(section.Id.Value), new Case { Title = "Checkout", Custom_automation_type = 1 }).Result;

            // The cases' identifiers are derived from the suite's root identifier, giving the same
            // parent and child shape the studio produces.
            var rxSuite = new RxTestSuite { Name = "Smoke", StudioIdentifier = SuperId.NewRootId(Guid.NewGuid()) };
            var rxLogin = new RxTestCase { Name = "Login", StudioIdentifier = SuperId.NewId(rxSuite.StudioIdentifier, Guid.NewGuid()) };
            var rxCheckout = new RxTestCase { Name = "Checkout", StudioIdentifier = SuperId.NewId(rxSuite.StudioIdentifier, Guid.NewGuid()) };
            var trProject = project.ToTrWrapperType();
            // The sync data links each studio item to its server counterpart: the suite to the
            // server suite, and Login and Checkout to the two server cases.
            Store.Save(new SyncData(
                new SyncInfo[]
                {
                    new TestSuiteSyncInfo(rxSuite, suite.ToTrWrapperType()),
                    new CaseSyncInfo(rxLogin, passing.ToTrWrapperType()),
                    new CaseSyncInfo(rxCheckout, failing.ToTrWrapperType()),
                },
                trProject, null, null, null));

            var factory = Libs.Services.Locator.GetInstance<IReportingServiceBuilderFactory>();
            // The run is created with the name Nightly for this suite and both cases; the
            // assertions below check that name and those case ids on the server.
            var reporting = factory.Create(User, Secure(Password), false, false)
                .CreateNew(rxSuite, new[] { rxLogin, rxCheckout }, "Nightly");
            // Each result carries the studio identifier that maps it through the sync data to a
            // server case, a status, a duration and the activity XML whose failure item feeds the
            // posted comment.
            reporting.QueueResults(new IResult[]
            {
                new IntegratableResult(rxLogin.StudioIdentifier, ActivityStatus.Success, TimeSpan.FromSeconds(2),
                    "<activity type=\"test case\" displayName=\"Login\" result=\"Success\"/>", "Login", "Login"),
                new IntegratableResult(rxCheckout.StudioIdentifier, ActivityStatus.Failed, TimeSpan.FromSeconds(3),
                    "<activity type=\"test case\" displayName=\"Checkout\" result=\"Failed\"><item level=\"Failure\" category=\"Validation\"><message>Total is 0.00</message></item></activity>",
                    "Checkout", "Checkout"),
            });
            var result = reporting.End();

            // On failure the assertion message joins the messages of all exception results, so the
            // cause shows in the test output.
            Assert.True(result.Success, string.Join("; ", result.ExResults.Select(e => e.Message)));
            var run = server.Runs.Single();
            Assert.Equal("Nightly", (string)run["name"]);
            // The run's case ids are sorted before they are compared, so the order in which the
            // reporting service submits them does not matter.
            Assert.Equal(new[] { passing.Id.Value, failing.Id.Value }, run["case_ids"].Select(id => (int)id).OrderBy(i => i));
            // Only results for this run are kept, keyed by case id; a second result for the same
            // case would make ToDictionary throw.
            var posted = server.Results.Where(r => (int)r["run_id"] == (int)run["id"]).ToDictionary(r => (int)r["case_id"]);
            Assert.Equal(ResultStatusId.Passed, (int)posted[passing.Id.Value]["status_id"]);
            Assert.Equal(ResultStatusId.Failed, (int)posted[failing.Id.Value]["status_id"]);
            // The Checkout result's TimeSpan of 3 seconds is expected in hours, minutes and
            // seconds form as 0h 0m 3s.
            Assert.Equal("0h 0m 3s", (string)posted[failing.Id.Value]["elapsed"]);
            // The activity's failure item, with level Failure, category Validation and message
            // Total is 0.00, is expected to appear in the comment as [Failure] Validation: Total
            // is 0.00.
            Assert.Contains("[Failure] Validation: Total is 0.00", (string)posted[failing.Id.Value]["comment"]);
        }

        [Fact]
        public void ReportingServiceFactory_WrongPassword_FailsWithTheServersLoginError()
        {
            // The project is created with the correct password, so only the factory's own sign-in
            // below uses the wrong one.
            var project = TestRailApiWrapper.Create(server.BaseUri, User, Secure(Password))
                .AddProjectAsync(new Project { Name = "Shop", Suite_mode = 3 }).Result;
            Store.Save(new SyncData(new SyncInfo[0], project.ToTrWrapperType(), null, null, null));

            var factory = Libs.Services.Locator.GetInstance<IReportingServiceBuilderFactory>();
            // The failure is expected as soon as Create is called, before any reporting service
            // exists, and its message must carry both the integration's text and the server's
            // error.
            var ex = Assert.Throws<InvalidOperationException>(() => factory.Create(User, Secure("wrong"), false, false));

            Assert.Contains("Login to TestRail failed", ex.Message);
            Assert.Contains("Authentication failed", ex.Message);
            // No run may be created on the server when the sign-in fails.
            Assert.Empty(server.Runs);
        }

        [Fact]
        public async Task SynchronizationService_ExportsATestSuiteAndReadsItBack()
        {
            // Builds a solution, project, suite and two cases in which each identifier derives
            // from its parent's and each ParentIdentifier matches, then publishes the solution
            // through the static studio.
            var solution = new RxSolution { Name = "Shop", StudioIdentifier = SuperId.NewRootId(Guid.NewGuid()) };
            var project = new RxProject { Name = "ShopTests", StudioIdentifier = SuperId.NewId(solution.StudioIdentifier, Guid.NewGuid()), ParentIdentifier = solution.StudioIdentifier };
            var suite = new RxTestSuite { Name = "Smoke", StudioIdentifier = SuperId.NewId(project.StudioIdentifier, Guid.NewGuid()), ParentIdentifier = project.StudioIdentifier };
            var login = new RxTestCase { Name = "Login", StudioIdentifier = SuperId.NewId(suite.StudioIdentifier, Guid.NewGuid()), ParentIdentifier = suite.StudioIdentifier };
            var checkout = new RxTestCase { Name = "Checkout", StudioIdentifier = SuperId.NewId(suite.StudioIdentifier, Guid.NewGuid()), ParentIdentifier = suite.StudioIdentifier };
            suite.ChildItems = new RxTestSuiteItem[] { login, checkout };
            project.TestSuites.Add(suite);
            solution.RxProjects = new[] { project };
            studio.Solution = solution;

            // These Credentials also carry the server URL, unlike the two-argument form used by
            // the REST client test.
            var sync = new SynchronizationLogicFactory(studio).CreateSynchronization(new Credentials(User, Password, server.BaseUri));
            Assert.Same(ValidationResult.Ok, await sync.ValidatePrerequisites());
            // Exports only the Smoke suite; the progress root task is named Export.
            await sync.SyncToTestRailAsync(null, solution, IntervalProgress<string>.CreateRootTask(new Name("Export")), new[] { suite });

            // read back through the integration: the project, its suite and the suite's cases
            var stored = Store.Load();
            var infos = (await sync.GetTestRailProjectInfos()).ToList();
            var info = Assert.Single(infos);
            Assert.Equal("Shop", info.Name);
            Assert.Equal(stored.TestRailProject.Id, info.Id);
            // A separate data access object reads the server back, so the checks do not rely only
            // on what the synchronization object kept.
            var dataAccess = new SynchronizationLogicFactory(studio).CreateTestRailDataAccess(new Credentials(User, Password, server.BaseUri));
            var trProject = await dataAccess.GetProjectAsync(info);
            var trSuite = Assert.Single(trProject.TestSuites);
            Assert.Equal("Smoke", trSuite.Name);
            var cases = (await dataAccess.GetTestCasesForSuiteAsync(info, trSuite.Id)).ToList();
            // The case names are sorted before they are compared, so the order the server returns
            // them in does not matter.
            Assert.Equal(new[] { "Checkout", "Login" }, cases.Select(c => c.Name).OrderBy(n => n));
            Assert.All(cases, c => Assert.True(c.IsAutomated));
            // the stored sync data links each studio case to the case the server created
            Assert.Equal(
                cases.Select(c => c.Id).OrderBy(id => id.Value),
                stored.Cases.Where(c => c.Ranorex != null).Select(c => c.TestRail.Id).OrderBy(id => id.Value));
            Assert.True(sync.IsSynched(suite));
        }

        [Fact]
        public void SynchronizationWizard_SignsInAndItsImportPageListsTheServersAutomatedCases()
        {
            var api = TestRailApiWrapper.Create(server.BaseUri, User, Secure(Password));
            var project = api.AddProjectAsync(new Project { Name = "Shop", Suite_mode = 3 }).Result;
            var suite = api.AddSuiteAsync(new TestRailProjectId(project.Id.Value), new Suite { Name = "Smoke" }).Result;
            var section = api.AddSectionAsync(new TestRailProjectId(project.Id.Value), new Section { Name = "Cart", Suite_id = suite.Id }).Result;
            // This case is created with Custom_automation_type 1 and is the one the import tree is
            // expected to show; the case below, created without it, is expected to be left out.
            api.AddCaseAsync(new TestRailSectionId(section.Id.Value), new Case { Title = "Checkout", Custom_automation_type = 1 }).Wait();
            api.AddCaseAsync(new TestRailSectionId(section.Id.Value), new Case { Title = "Manual check" }).Wait();
            // The whole wizard flow runs on the single-threaded UiThread context, so continuations
            // come back to the test thread as they would in the IDE.
            UiThread.Run(async () =>
            {
                // the wizard as its dialog makes it, with the services the integration registers
                var wizard = NewWizard();
                // The first Next leaves the wizard's opening page; the connect page must follow.
                await wizard.MoveNextCommand.ExecuteAsync();
                var connect = Assert.IsType<WizardConnectViewModel>(wizard.CurrentPage);

                // a wrong password: the page shows the failure and Next stays off
                await SignIn(connect, "wrong");
                Assert.Equal(ConnectionState.Failed, connect.ConnectionViewModel.ConnectionState);
                Assert.False(wizard.MoveNextCommand.CanExecute(null));
                // After a failed sign-in the wizard holds no credentials.
                Assert.Null(wizard.Credentials);

                // "try again" on the failure view brings the sign-in form back
                var tryAgain = (System.Windows.Input.ICommand)connect.ConnectionViewModel.GetType().GetProperty("TryAgainCommand").GetValue(connect.ConnectionViewModel);
                tryAgain.Execute(null);
                await SignIn(connect, Password);
                Assert.Equal(ConnectionState.Successful, connect.ConnectionViewModel.ConnectionState);
                Assert.Equal(User, wizard.Credentials.Username);
                // A successful sign-in records the server's base URI in the URL history service.
                Assert.Equal(new Uri(server.BaseUri), Libs.Services.Locator.GetInstance<ITestRailUrlHistory>().Get());

                var import = await MoveToImportAsync(wizard);

                // If the page shows an error, its overlay message becomes the assertion message.
                Assert.False(import.ErrorViewModel.HasError, import.ErrorViewModel.OverlayMessageViewModel?.Message);
                Assert.Equal("Shop", Assert.Single(import.Projects).Caption);
                // The tree's root holds the single project node, whose only child is the Smoke
                // suite, whose only child is the Cart section.
                var suiteNode = Assert.Single(Assert.Single(import.TreeViewModel.Root).Children);
                Assert.Equal("Smoke", suiteNode.Name);
                var sectionNode = Assert.Single(suiteNode.Children);
                Assert.Equal("Cart", sectionNode.Name);
                Assert.Equal("Checkout", Assert.Single(sectionNode.Children).Name);
            });
        }

        [Fact]
        public void SynchronizationWizard_AFailedImportLeavesNextAndBackOn()
        {
            var api = TestRailApiWrapper.Create(server.BaseUri, User, Secure(Password));
            var project = api.AddProjectAsync(new Project { Name = "Shop", Suite_mode = 3 }).Result;
            api.AddSuiteAsync(new TestRailProjectId(project.Id.Value), new Suite { Name = "Smoke" }).Wait();
            // No open solution is published through the studio; because studio is static, this
            // null also stays in place for tests that run after this one.
            studio.Solution = null;
            UiThread.Run(async () =>
            {
                var wizard = NewWizard();
                await wizard.MoveNextCommand.ExecuteAsync();
                await SignIn((WizardConnectViewModel)wizard.CurrentPage, Password);
                var import = await MoveToImportAsync(wizard);

                // no solution is open in the studio, so the import fails with an error on the page
                await wizard.MoveNextCommand.ExecuteAsync();
                // After the failed import the wizard stays on the import page with both Back and
                // Next still enabled.
                Assert.True(import.ErrorViewModel.HasError);
                Assert.Same(import, wizard.CurrentPage);
                Assert.True(wizard.MovePreviousCommand.CanExecute(null));
                Assert.True(wizard.MoveNextCommand.CanExecute(null));
            });
        }

        [Fact]
        public void SynchronizationWizard_AProjectThatCannotBeFetchedShowsTheError()
        {
            var api = TestRailApiWrapper.Create(server.BaseUri, User, Secure(Password));
            foreach (var name in new[] { "Shop", "Tools" })
            {
                var project = api.AddProjectAsync(new Project { Name = name, Suite_mode = 3 }).Result;
                api.AddSuiteAsync(new TestRailProjectId(project.Id.Value), new Suite { Name = "Smoke" }).Wait();
            }
            UiThread.Run(async () =>
            {
                var wizard = NewWizard();
                await wizard.MoveNextCommand.ExecuteAsync();
                await SignIn((WizardConnectViewModel)wizard.CurrentPage, Password);
                var import = await MoveToImportAsync(wizard);

                // the project is deleted on the server after the list was loaded, then chosen
                server.Projects.RemoveAll(p => (string)p["name"] == "Tools");
                import.SelectedProject = import.Projects.Single(p => p.Caption == "Tools");
                // Polls every 50 ms for at most 100 rounds, about 5 seconds, because selecting a
                // project loads it asynchronously; the loop ends early once the error appears.
                for (var i = 0; i < 100 && !import.ErrorViewModel.HasError; i++)
                {
                    await Task.Delay(50);
                }
                Assert.True(import.ErrorViewModel.HasError);
            });
        }

        [Fact]
        public async Task WithBusyRetry_A429OnTheLastAttemptFailsWithTheClientError()
        {
            // A 429 ClientException that carries a Retry-After header of 1 and a JSON error body.
            var tooMany = new ClientException("Too many requests", "429", "{\"error\": \"429 Too Many Requests\"}",
                new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>> { ["Retry-After"] = new[] { "1" } }, null);
            // Fails on every call, so every attempt WithBusyRetry makes ends in the same
            // exception.
            Func<Task<ResultResponse>> addResult = () => Task.FromException<ResultResponse>(tooMany);

            // The very instance thrown by the delegate must come out of WithBusyRetry, not a
            // wrapper or a different exception.
            Assert.Same(tooMany, await Assert.ThrowsAsync<ClientException>(() => addResult.WithBusyRetry()));
        }

        /// <summary>
        /// Builds the wizard from the services the integration registered in the locator, adding a
        /// new telemetry service over the shared client.
        /// </summary>
        private static SynchronizationWizardViewModel NewWizard() =>
            new SynchronizationWizardViewModel(
                Libs.Services.Locator.GetInstance<ISynchronizationLogicFactory>(),
                Libs.Services.Locator.GetInstance<ICredentialsService>(),
                Libs.Services.Locator.GetInstance<ITestRailUrlHistory>(),
                new TelemetryService(RxTelemetry.Client));

        /// <summary>
        /// From the signed-in connect page: import chosen on the next page, then the import page, given up to 5 s to load its tree.
        /// </summary>
        private static async Task<WizardImportViewModel> MoveToImportAsync(SynchronizationWizardViewModel wizard)
        {
            // The first Next leads from the connect page to the data reference page, where import
            // is chosen before the second Next.
            await wizard.MoveNextCommand.ExecuteAsync();
            ((WizardDataReferenceViewModel)wizard.CurrentPage).ImportSelected = true;
            await wizard.MoveNextCommand.ExecuteAsync();
            var import = Assert.IsType<WizardImportViewModel>(wizard.CurrentPage);
            // Polls every 50 ms for at most 100 rounds; if the tree is still null after that, the
            // page is returned anyway and the caller's assertions on it fail.
            for (var i = 0; i < 100 && import.TreeViewModel == null; i++)
            {
                await Task.Delay(50);
            }
            return import;
        }

        private async Task SignIn(WizardConnectViewModel page, string password)
        {
            // The connect page must be showing its login form; after a failed sign-in, the try
            // again command has to run first or this assertion fails.
            var login = Assert.IsType<ConnectionLoginViewModel>(page.ConnectionViewModel);
            // Left unchecked, so the sign-in is not asked to save the credentials between tests.
            login.SaveCredentialsIsChecked = false;
            login.SelectedProtocolItem = "http://";
            login.ServerUrl = new Uri(server.BaseUri).Authority + "/";
            login.UserName = User;
            login.Password = Secure(password);
            await login.LoginCommand.ExecuteAsync();
        }

        /// <summary>
        /// The IDE's part (an open solution) for the synchronization; the rest as in a test run.
        /// </summary>
        private sealed class StudioHost : NoIntegrationStudioService, IIntegrationStudioService
        {
            public RxSolution Solution { get; set; }

            /// <summary>
            /// Answers the integration's request for the open solution with whatever the test last
            /// put in Solution.
            /// </summary>
            Opt<RxSolution> IIntegrationStudioService.GetCurrentlyOpenRxSolution() => Solution.ToOpt();
        }

        /// <summary>
        /// The view models' thread, as the dispatcher runs it: continuations come back to the one thread.
        /// </summary>
        private sealed class UiThread : System.Threading.SynchronizationContext
        {
            /// <summary>
            /// Holds callbacks posted to this context until Run executes them on the thread that
            /// called Run.
            /// </summary>
            private readonly System.Collections.Concurrent.BlockingCollection<Action> queue = new System.Collections.Concurrent.BlockingCollection<Action>();

            /// <summary>
            /// Queues the callback instead of running it, so an await resumes only when Run's loop
            /// gets to it.
            /// </summary>
            public override void Post(System.Threading.SendOrPostCallback d, object state) => queue.Add(() => d(state));

            /// <summary>
            /// Installs the context, starts the body on the calling thread and pumps queued
            /// continuations until the body's task ends, then restores the previous context.
            /// </summary>
            public static void Run(Func<Task> body)
            {
                var context = new UiThread();
                var previous = Current;
                SetSynchronizationContext(context);
                try
                {
                    var task = body();
                    // Runs on the default scheduler, not through this context, so completing the
                    // queue does not wait behind the loop it is meant to stop; once adding is
                    // complete, the loop drains what is left and ends.
                    task.ContinueWith(_ => context.queue.CompleteAdding(), TaskScheduler.Default);
                    foreach (var action in context.queue.GetConsumingEnumerable())
                    {
                        action();
                    }

                    // The task has finished by now; GetResult rethrows a failed assertion from the
                    // body as its original exception rather than as an AggregateException.
                    task.GetAwaiter().GetResult();
                }
                finally
                {
                    // Restored even when the body throws, so later code on this thread does not
                    // post to a context whose loop has stopped.
                    SetSynchronizationContext(previous);
                }
            }
        }

        /// <summary>
        /// The IDE's property store, in memory.
        /// </summary>
        private sealed class PropertyHost : IPropertyService
        {
            /// <summary>
            /// Holds values in memory only, for the life of the process.
            /// </summary>
            private readonly System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();

            /// <summary>
            /// Returns the default when the key is missing; a stored value of another type makes
            /// the cast throw InvalidCastException.
            /// </summary>
            public T Get<T>(string property, T defaultValue) => values.TryGetValue(property, out var value) ? (T)value : defaultValue;

            /// <summary>
            /// Overwrites any earlier value for the key.
            /// </summary>
            public void Set<T>(string property, T value) => values[property] = value;
        }
    }
}
