/*
 * Runs one upload-and-create operation at a time and reports failures through LastResult for
 * display. It first checks that the project's test suite directory exists and is not empty. It
 * then calls the job factory's Update, UploadAsync and CreateJobForProject in order. Every failure
 * before the upload returns None with a message.
 */
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Domain;
using System;
using System.Threading.Tasks;

namespace Ranorex.Dex.Client.Domain.Environment
{
    internal sealed class JobFactoryViewModel : IJobFactoryViewModel
    {
        #region IJobFactoryViewModel

        /// <summary>
        /// Starts empty, receives a message on each failed check, and becomes null once the upload
        /// begins. A successful run therefore leaves it null, not empty.
        /// </summary>
        public string LastResult { get; private set; } = string.Empty;

        #endregion IJobFactoryViewModel

        public JobFactoryViewModel(IJobFactory factory)
        {
            jobFactory = factory;
        }

        public async Task<Opt<JobData>> UploadAndCreateJobAsync(
                                        IRemoteAgent agent,
                                        Opt<TestProjectInfo> project,
                                        ITaskProgress<JobProgress> progress)
        {
            // A switch that is already set means another run is active. The finally block resets
            // it, even when the upload throws.
            if (isBusy.TestAndSet())
            {
                throw new InvalidOperationException("Called UploadAndCreateJobAsync while another operation still active.");
            }
            // here: not busy

            try
            {
                if (!IsValidDirectory(project))
                {
                    return Opt<JobData>.None;
                }

                // project.Value is present here because IsValidDirectory returns false for None.
                var updated = jobFactory.Update(agent, project.Value);

                if (!updated)
                {
                    // project always has a value at this point, so the message is always "No test
                    // suite found for ..."; the fallback text is not reached.
                    LastResult = project
                        .Map(i => string.Format("No test suite found for {0}.", i.ProjectExecutable.File)).UnwrapOr("No project loaded.");

                    return Opt<JobData>.None;
                }

                LastResult = null;
                var uploaded = await jobFactory.UploadAsync(progress);
                return Opt.From(uploaded.CreateJobForProject());
            }
            finally { isBusy.Reset(); }
        }

        /// <summary>
        /// Three outcomes: no project gives "No TestSuite loaded."; a missing directory or one
        /// whose size is zero or less gives the not-found message; otherwise the result is true.
        /// </summary>
        private bool IsValidDirectory(Opt<TestProjectInfo> p)
        {
            if (p.HasValue)
            {
                var testSuitRootDirectory = p.Value.TestSuiteDirectory;

                if (!fileSystem.Directory.Exists(testSuitRootDirectory))
                {
                    LastResult = p.Map(i => string.Format("No test suite found for {0}.", i.ProjectExecutable.File)).UnwrapOr("No project loaded.");
                    return false;
                }

                // An existing but empty directory, size 0, counts as having no test suite.
                if (systemIO.DirectorySizeInBytes(testSuitRootDirectory) <= 0)
                {
                    LastResult = p.Map(i => string.Format("No test suite found for {0}.", i.ProjectExecutable.File)).UnwrapOr("No project loaded.");
                    return false;
                }

                return true;
            }
            else
            {
                LastResult = "No TestSuite loaded.";
                return false;
            }
        }

        private readonly IJobFactory jobFactory;
        /// <summary>
        /// Both services are taken from BaseServices when the object is built, not passed in.
        /// </summary>
        private readonly IDexSystemIO systemIO = BaseServices.SystemIO;
        private readonly IFileSystemService fileSystem = BaseServices.FileSystem;

        private readonly ThreadSafeSwitch isBusy = new ThreadSafeSwitch();
    }
}
