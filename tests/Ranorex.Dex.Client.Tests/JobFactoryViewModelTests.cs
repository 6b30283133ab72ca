/*
 * Checks that JobFactoryViewModel lets an upload be started again after its job factory's update
 * threw. The factory throws an IOException on its first Update and returns false afterwards. The
 * first upload must let the exception through, and the second must run to a result with no value.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Domain.Environment;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.Domain;
using Xunit;

namespace Ranorex.Dex.Client.Tests
{
    public sealed class JobFactoryViewModelTests
    {
        /// <summary>
        /// A job factory whose first update fails, as when the suite file is still being written.
        /// </summary>
        private sealed class FirstUpdateFails : IJobFactory
        {
            /// <summary>
            /// Counts Update calls. The post-increment compares the count before the call, so only
            /// the first call sees 0.
            /// </summary>
            private int updates;

            public bool Update(IRemoteAgent agent, TestProjectInfo project)
            {
                if (updates++ == 0)
                    throw new IOException("The suite file is in use.");
                return false;
            }

            public Task<IJobFactoryUploaded> UploadAsync(ITaskProgress<JobProgress> progress) => throw new NotSupportedException();
        }

        [Fact]
        public async Task UploadIsTakenAgainAfterAFailedUpdate()
        {
            // A unique folder per run, so parallel or repeated runs never share the suite file.
            var folder = Path.Combine(Path.GetTempPath(), "DexClientTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var exe = Path.Combine(folder, "Suite.exe");
            // The suite file must exist for the project path built from it. Its content does not
            // matter here.
            File.WriteAllText(exe, "exe");
            try
            {
                var project = Opt.From(new TestProjectInfo(AbsoluteFilePath.FromString(exe)));
                var vm = new JobFactoryViewModel(new FirstUpdateFails());

                // The exception from the failing update surfaces from the first call.
                await Assert.ThrowsAsync<IOException>(() => vm.UploadAndCreateJobAsync(null, project, null));
                // The second call must run Update again rather than stay blocked by the failed
                // first attempt.
                var second = await vm.UploadAndCreateJobAsync(null, project, null);

                // Update now returns false, and the upload then yields no value.
                Assert.False(second.HasValue);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
