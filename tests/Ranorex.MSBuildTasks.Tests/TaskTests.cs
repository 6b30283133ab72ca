/*
 * Runs each build task in process against a temporary folder and the test project's files, using
 * the recording build engine to check the warnings the tasks log. The entry-point tests check the
 * startup object the task returns, the generated file, and how the task treats the language and
 * the hook switch. The other tests check the image archive a recording and its repository produce,
 * and how repository ids are validated.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Build.Utilities;
using Xunit;

namespace Ranorex.MSBuildTasks.Tests
{
    using Path = System.IO.Path;

    public class TaskTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, since xUnit creates the class again for every test and
        /// Dispose removes it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxtasks-" + Guid.NewGuid().ToString("N"));
        private readonly string project = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files", "TestProject");
        /// <summary>
        /// One engine per test, so the warning counts below include only that test's task.
        /// </summary>
        private readonly BuildEngine engine = new BuildEngine();

        public TaskTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Every entry-point test uses the same root namespace, version and startup object; only
        /// the language and the hook change, and a null hook leaves the hook unset.
        /// </summary>
        private CreateRanorexEntryPointTask EntryPointTask(string language, string hook = null)
        {
            return new CreateRanorexEntryPointTask
            {
                BuildEngine = engine,
                Language = language,
                RootNamespace = "TestProject",
                IntermediateDir = dir,
                RanorexVersion = "11.0",
                RanorexMainHook = hook,
                StartupObject = "TestProject.Program",
            };
        }

        [Fact]
        public void EntryPointIsGeneratedAndBecomesTheStartupObject()
        {
            var task = EntryPointTask("C#");

            Assert.True(task.Execute());

            // For C# the generated class is named without the root namespace.
            Assert.Equal("__RxMain.__RxProgram", task.StartupObject);
            var source = File.ReadAllText(task.GeneratedRxProgramFilePath);
            // The generated Main delegates to the startup object the task was given and names the
            // version in its text.
            Assert.Contains("return TestProject.Program.Main(args);", source);
            Assert.Contains("Ranorex 11.0", source);
        }

        [Fact]
        public void VisualBasicEntryPointLivesInTheRootNamespace()
        {
            var task = EntryPointTask("VB");

            Assert.True(task.Execute());

            // For VB the root namespace is put in front: "TestProject" plus
            // ".__RxMain.__RxProgram".
            Assert.Equal("TestProject.__RxMain.__RxProgram", task.StartupObject);
            Assert.EndsWith("__RxPrograms.g.vb", task.GeneratedRxProgramFilePath);
        }

        [Fact]
        public void EntryPointHookSwitchedOffKeepsTheProjectsStartupObject()
        {
            // The hook given as the text "false" switches generation off.
            var task = EntryPointTask("C#", "false");

            Assert.True(task.Execute());

            Assert.Equal("TestProject.Program", task.StartupObject);
            // The task still reports the path, but nothing is written there.
            Assert.False(File.Exists(task.GeneratedRxProgramFilePath));
        }

        [Fact]
        public void EntryPointForAnotherLanguageIsRefused()
        {
            // An unsupported language throws from Execute instead of making it return false.
            Assert.Throws<NotSupportedException>(() => EntryPointTask("F#").Execute());
        }

        [Fact]
        public void ImagesOfTheRepositoryBehindARecordingAreWrittenOnce()
        {
            // A recording and the repository it uses are both given, yet only one archive is
            // expected for that repository.
            var task = new CreateImageResources
            {
                BuildEngine = engine,
                FileItems = new[]
                {
                    new TaskItem(Path.Combine(project, "Recording1.rxrec")),
                    new TaskItem(Path.Combine(project, "Repo.rxrep")),
                },
                OutputDirectory = dir,
            };

            Assert.True(task.Execute());

            var resource = Path.Combine(dir, "RepositoryImages", "Repod1e2f3a4.rximg");
            using (var zip = new ZipFile(resource))
            {
                Assert.Equal(new[] { "e5f6a7b8-0000-4000-8000-000000000001", "e5f6a7b8-0000-4000-8000-000000000002" },
                             zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void DuplicateRepositoryIdsAreWarnedAbout()
        {
            var task = new ValidateRepositoryIdsTask
            {
                BuildEngine = engine,
                RepositoryFiles = new[] { new TaskItem(Path.Combine(project, "Repo.rxrep")) },
            };

            Assert.True(task.Execute());

            // The engine has collected both warnings through LogWarningEvent; each carries the
            // code and the line of a duplicate id, 7 and 8.
            Assert.Equal(2, engine.Warnings.Count);
            Assert.All(engine.Warnings, w => Assert.Equal("RX1000", w.Code));
            Assert.Equal(new[] { 7, 8 }, engine.Warnings.Select(w => w.LineNumber));
        }

        [Fact]
        public void UnreadableRepositoryGivesAWarningNotAFailure()
        {
            var broken = Path.Combine(dir, "Broken.rxrep");
            // Truncated XML makes a repository that can't be parsed.
            File.WriteAllText(broken, "<repository");
            var task = new ValidateRepositoryIdsTask
            {
                BuildEngine = engine,
                RepositoryFiles = new[] { new TaskItem(broken) },
            };

            // The unreadable file still lets the task succeed and produces exactly one warning.
            Assert.True(task.Execute());

            Assert.Single(engine.Warnings);
        }
    }
}
