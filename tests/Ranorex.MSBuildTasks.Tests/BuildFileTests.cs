/*
 * Copies the test project into a new temporary folder, points its import at the tasks' output
 * folder, and builds it once with dotnet msbuild for all tests of the class. Every test first
 * checks that this build succeeded, then reads what it produced. Tests read the build log for
 * warnings, the generated entry-point source and the executable, and the repository image archive.
 * The last test copies the product's runtime with the copy task and runs the executable, checking
 * its output and exit code. The fixture deletes the whole folder when the class's tests are done.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using Ranorex.Libs;
using Xunit;

namespace Ranorex.MSBuildTasks.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// A test project, its import of the build file written as the IDE add-in writes it, built once with
    /// <c>dotnet msbuild</c> from the folder the environment variable names (Ranorex.MSBuildTasks's output).
    /// </summary>
    public sealed class BuiltTestProject : IDisposable
    {
        /// <summary>
        /// A GUID in the "N" format (32 hex digits, no hyphens) makes each fixture's folder unique,
        /// so parallel or repeated runs don't share files.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "rxbuild-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The tasks' output folder comes from assembly metadata of the test assembly and is made
        /// absolute, because the child build runs in another working folder.
        /// </summary>
        public readonly string BinFolder = Path.GetFullPath(Metadata("BinFolder"));
        public readonly string Output;
        public readonly string BuildLog;
        public readonly int ExitCode;

        public BuiltTestProject()
        {
            var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files", "TestProject");
            Directory.CreateDirectory(Root);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(Root, Path.GetFileName(file)));
            // the add-in names the variable RANOREX<major>PATH after the running version
            var project = Path.Combine(Root, "TestProject.csproj");
            // The placeholder in the copied project file is replaced before the build, so the
            // import reads the same variable that the build's environment sets below.
            File.WriteAllText(project, File.ReadAllText(project).Replace("RANOREXnPATH", RanorexEnvironment.GetEnvironmentVariableName()));
            Output = Path.Combine(Root, "bin", "Debug");

            // -nr:false keeps MSBuild from leaving worker nodes running that would keep the task
            // assembly loaded, -v:m keeps the log short, and the reference assemblies path comes
            // from assembly metadata.
            var start = new ProcessStartInfo("dotnet", "msbuild TestProject.csproj -nologo -nr:false -v:m " +
                                                       "\"-p:TargetFrameworkRootPath=" + Metadata("ReferenceAssemblies") + "\"")
            {
                WorkingDirectory = Root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Only the child build's environment gets the variable, pointing it at the tasks'
            // output folder; the test process's own environment is left as it is.
            start.EnvironmentVariables[RanorexEnvironment.GetEnvironmentVariableName()] = BinFolder;
            (BuildLog, ExitCode) = Run(start);
        }

        public void Dispose()
        {
            // Deletes recursively, removing the build's bin and obj folders as well as the copied
            // files.
            Directory.Delete(Root, true);
        }

        /// <summary>
        /// Shared with the test that starts the built executable; it returns everything the process
        /// wrote to standard output together with its exit code.
        /// </summary>
        public static (string, int) Run(ProcessStartInfo start)
        {
            using (var process = Process.Start(start))
            {
                // Standard output is read to its end before waiting, so a child that fills the
                // pipe can't block while the test waits for it to exit.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (output, process.ExitCode);
            }
        }

        /// <summary>
        /// Single throws if the key is missing or appears twice, so a wrongly built test assembly
        /// fails at once rather than building with an empty path.
        /// </summary>
        private static string Metadata(string key) =>
            typeof(BuiltTestProject).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == key).Value;
    }

    public class BuildFileTests : IClassFixture<BuiltTestProject>
    {
        private readonly BuiltTestProject project;

        public BuildFileTests(BuiltTestProject project)
        {
            this.project = project;
            // A failed build fails every test with the full build log as its message, instead of
            // each test failing later on a missing file.
            Assert.True(project.ExitCode == 0, project.BuildLog);
        }

        [Fact]
        public void DuplicateRepositoryIdsWarnInTheBuild()
        {
            // Each line of the build log is checked on its own, and only the lines that carry the
            // RX1000 warning code are counted.
            var warnings = project.BuildLog.Split('\n').Where(l => l.Contains("warning RX1000")).ToList();

            Assert.Equal(2, warnings.Count);
            // Trim removes the leading spaces of minimal verbosity and a trailing carriage return,
            // so each warning line starts with the repository file and its line number, 7 and then
            // 8.
            Assert.StartsWith("Repo.rxrep(7,", warnings[0].Trim());
            Assert.StartsWith("Repo.rxrep(8,", warnings[1].Trim());
        }

        [Fact]
        public void ExecutableStartsThroughTheGeneratedEntryPoint()
        {
            // The generated source must hand over to the Main of the project's own startup object.
            var source = File.ReadAllText(Path.Combine(project.Root, "obj", "Debug", "__RxPrograms.g.cs"));
            Assert.Contains("return SampleTestSuite.Program.Main(args);", source);

            // Reflection-only loading reads the entry point without running the executable or
            // resolving its references.
            var exe = Assembly.ReflectionOnlyLoadFrom(Path.Combine(project.Output, "TestProject.exe"));
            Assert.Equal("__RxMain.__RxProgram", exe.EntryPoint.DeclaringType.FullName);
        }

        [Fact]
        public void RepositoryImagesLieBesideTheExecutable()
        {
            // the recording's repository is the same one: one image file
            var images = Directory.GetFiles(Path.Combine(project.Output, "RepositoryImages"));

            var image = Assert.Single(images);
            // One archive per repository, named after it; the recording that uses the same
            // repository adds no second file.
            Assert.Equal("Repod1e2f3a4.rximg", Path.GetFileName(image));
            using (var zip = new ZipFile(image))
            {
                // Entry names are sorted, so the comparison doesn't depend on the order inside the
                // archive.
                Assert.Equal(new[] { "e5f6a7b8-0000-4000-8000-000000000001", "e5f6a7b8-0000-4000-8000-000000000002" },
                             zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void ExecutableRunsWithTheCopiedRuntimeUpToTheLicenceRefusal()
        {
            // the build file's runtime copy, which the .NET SDK's MSBuild skips (it reads the product's settings through
            // Windows Forms), as it runs where MSBuild runs on the .NET Framework; Ranorex.rxsettings asks for it
            var copy = new CopyRxBinFolderToOutput
            {
                BuildEngine = new BuildEngine(),
                OutputDirectory = Path.Combine("bin", "Debug"),
                Project = Path.Combine(project.Root, "TestProject.csproj"),
                Platform = "AnyCPU",
                IntermediateOutputPath = Path.Combine("obj", "Debug"),
                RanorexRefBinPath = project.BinFolder,
            };
            Assert.True(copy.Execute());
            // The runtime must land in a Runtime subfolder and not next to the executable, as the
            // next assertion checks.
            Assert.True(File.Exists(Path.Combine(project.Output, "Runtime", "Ranorex.Core.dll")));
            Assert.False(File.Exists(Path.Combine(project.Output, "Ranorex.Core.dll")));

            // Under Mono the executable is started through the mono command with its file name as
            // argument; elsewhere it is started directly.
            var onMono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(onMono ? "mono" : Path.Combine(project.Output, "TestProject.exe"), onMono ? "TestProject.exe" : "")
            {
                WorkingDirectory = project.Output,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // The child must not inherit this variable from the test process, so it can only use
            // the runtime copied into its output.
            start.EnvironmentVariables.Remove("RANOREX_BIN_PATH");
            var (output, exitCode) = BuiltTestProject.Run(start);

            Assert.Contains("[Failure][TestSuite]", output);
            Assert.Contains("LicensingSystem: clock tampered.", output);
            // Besides the report lines, the exit code of the run is checked as well.
            Assert.Equal(255, exitCode);
        }
    }
}
