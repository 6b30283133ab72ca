/*
 * Builds a queued JobData for a test project in three steps that must run in order. Update stores
 * the project and agent and creates a test suite publisher. UploadAsync publishes through that
 * publisher to the agent's URI and keeps the returned location. CreateJobForProject fills the job
 * from the stored project and that location. The job's command line comes from CreateArguments,
 * which appends Jira credentials when the test suite directory holds a Jira.jsd file whose server
 * URL has an entry in the credential store.
 */
using Newtonsoft.Json;
using NLog;
using Ranorex.Common;
using Ranorex.Common.CredentialManagement;
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Panel.Logic;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Components.TestExecution;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;

namespace Ranorex.Dex.Client.Domain.Environment
{
    public class JobFactory : IJobFactory, IJobFactoryUploaded
    {
        /// <summary>
        /// Shape of Jira.jsd as read by Json.NET; only ServerUrl is used, as the credential target
        /// to look up.
        /// </summary>
        internal class JiraSettings
        {
            public Uri ServerUrl { get; set; }
        }

        internal class Credentials
        {
            public Credentials() { }
            public Credentials(string user, string pass) : this(user, pass, null) { }

            /// <summary>
            /// Both user and pass must be non-null. The password is kept only as a read-only
            /// SecureString copy.
            /// </summary>
            public Credentials(string user, string pass, string target)
            {
                Username = user.CheckNotNull(nameof(user));
                Password = ToSecureString(pass.CheckNotNull(nameof(pass)));
                Target = target;
            }

            /// <summary>
            /// Copies each character into a new SecureString, then makes it read-only, so any later
            /// attempt to modify it throws. SecureStringExtensions.ToSecureString also relies on
            /// this method.
            /// </summary>
            internal static SecureString ToSecureString(string value)
            {
                var secure = new SecureString();

                foreach (var c in value)
                {
                    secure.AppendChar(c);
                }

                secure.MakeReadOnly();

                return secure;
            }

            public string Username { get; set; }
            public SecureString Password { get; set; }
            public string Target { get; set; }
        }

        public JobFactory(ITestExecutionFactory factory)
        {
            this.factory = factory.CheckNotNull(nameof(factory));
        }

        /// <summary>
        /// The project field is overwritten even when project is null, so a null call clears it but
        /// leaves the earlier agent and publisher. Otherwise the method creates a publisher for the
        /// project's executable against the agent's file storage and returns that publisher's
        /// Update result.
        /// </summary>
        public bool Update(
                        IRemoteAgent agent,
                        TestProjectInfo project)
        {
            this.project = project;

            if (project == null)
            {
                return false;
            }

            this.agent = agent;

            var endpoint = project.ProjectExecutable;

            this.publisher = factory.CreateTestSuitePublisher(endpoint, agent.Files, project.Optimizations);
            return publisher.Update(endpoint);
        }

        /// <summary>
        /// Needs a successful Update first, because it reads the publisher and agent fields. It
        /// returns itself as IJobFactoryUploaded, so job creation is reached through the uploaded
        /// view.
        /// </summary>
        public async Task<IJobFactoryUploaded>
            UploadAsync(ITaskProgress<JobProgress> progress)
        {
            uploaded = Opt.From(await publisher.PublishAsync(
                                        PublishLocation.FromUri(agent.Uri),
                                        progress));
            return this;
        }

        /// <summary>
        /// Reads uploaded.Value, so UploadAsync must have completed first. Name and arguments come
        /// from the virtual hooks below.
        /// </summary>
        public JobData CreateJobForProject()
        {
            var job = new JobData
            {
                State = JobState.Queued,
                DisplayName = CreateName(project),
                TestExecutionArguments = CreateArguments(project),
                TestArtifactLocation = uploaded.Value.ToString(),
                Optimizations = project.Optimizations
            };
            return job;
        }

        protected virtual string CreateName(TestProjectInfo project)
        {
            return project.Name;
        }

        /// <summary>
        /// Example: executable C:\T\Suite.exe, suite file Suite.rxtst and config Smoke give
        /// "C:\T\Suite.exe" /zr /ts:"Suite.rxtst" /rc:"Smoke" (the path, suite and config each in
        /// double quotes). A blank or whitespace-only suite name or config omits that switch.
        /// </summary>
        protected virtual string CreateArguments(TestProjectInfo project)
        {
            List<string> parts = new List<string>();

            string projectFilePath = project.ProjectExecutable.File.Value;
            string testSuiteFileName = project.TestSuiteFileName.HasValue ? project.TestSuiteFileName.Value.Value : null;
            string runConfigToRun = project.ConfigToRun;

            parts.Add(Escape(projectFilePath));
            parts.Add("/zr");

            if (!String.IsNullOrWhiteSpace(testSuiteFileName))
            {
                parts.Add("/ts:" + Escape(testSuiteFileName));
            }

            if (!String.IsNullOrWhiteSpace(runConfigToRun))
            {
                parts.Add("/rc:" + Escape(runConfigToRun));
            }

            Credentials credentials;
            // The username is quoted only if it contains whitespace. The password is turned back
            // into a plain string for the /jip switch.
            if (TryGetStoredCredentials(project.TestSuiteDirectory, out credentials))
            {
                parts.Add("/jiu:" + credentials.Username.QuoteIfNeeded());
                parts.Add("/jip:" + credentials.Password.ToUnsecureString());
            }

            new Credential().Load();

            // Trims each part and joins with single spaces. Trim only touches the ends, so spaces
            // inside quoted parts stay. parts always holds at least the path, so Aggregate without
            // a seed has an element to start from.
            return parts.Aggregate((a, b) => $"{a.Trim()} {b.Trim()}");
        }

        /// <summary>
        /// Wraps s in double quotes and leaves its characters unchanged.
        /// </summary>
        protected static string Escape(string s)
        {
            return "\"" + s + "\"";
        }

        /// <summary>
        /// Returns false when Jira.jsd is absent or when the store has no credential for the
        /// settings' ServerUrl. Any exception (unreadable file, bad JSON, null ServerUrl) is traced
        /// and also returns false. The Credential object is disposed by the using block on every
        /// path.
        /// </summary>
        internal bool TryGetStoredCredentials(AbsoluteDirPath testSuitRootDirectory, out Credentials credentials)
        {
            credentials = null;

            try
            {
                var jiraSettingsFile = Path.Combine(testSuitRootDirectory.Value, "Jira.jsd");
                if (!File.Exists(jiraSettingsFile))
                {
                    return false;
                }

                var jiraSettings = JsonConvert.DeserializeObject<JiraSettings>(File.ReadAllText(jiraSettingsFile));
                using (var c = new Credential())
                {
                    c.Target = jiraSettings.ServerUrl.ToString();
                    if (!c.Exists())
                    {
                        return false;
                    }

                    c.Load();
                    // Built with the parameterless constructor, so the not-null checks of the
                    // other constructors do not run on the stored values.
                    credentials = new Credentials
                    {
                        Password = c.SecurePassword,
                        Username = c.Username,
                        Target = c.Target
                    };
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Trace($"Jira settings cannot be loaded: {ex}");
                return false;
            }
        }

        /// <summary>
        /// The field below is set once in the constructor. The fields after it are set by Update
        /// and UploadAsync and read by the later steps.
        /// </summary>
        private readonly ITestExecutionFactory factory;
        private TestProjectInfo project;
        private IRemoteAgent agent;
        private ITestSuitePublisher publisher;
        /// <summary>
        /// Stays None until UploadAsync completes.
        /// </summary>
        private Opt<Uri> uploaded = Opt<Uri>.None;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    }
}
