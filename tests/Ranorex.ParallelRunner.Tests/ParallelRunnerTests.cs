/*
 * Runs the parallel runner's Main in process, inside a temporary folder made the current
 * directory, and captures what it prints to the console. The constructor copies the matrix
 * workbooks and the recording executable there, and Dispose restores the previous directory before
 * deleting the folder. Tests check the printed combinations, the exit code, the usage and error
 * messages, and the argument files the recording executable writes once per run.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Ranorex.ParallelRunner.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// Runs the program as its command line does. Paths are relative: arguments starting with '/'
    /// are handed on to the test executable.
    /// </summary>
    public class ParallelRunnerTests : IDisposable
    {
        /// <summary>
        /// Captured at field initialisation, before the constructor changes the directory, so
        /// Dispose can put it back.
        /// </summary>
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "parallel-" + Guid.NewGuid().ToString("N"));

        public ParallelRunnerTests()
        {
            Directory.CreateDirectory(dir);
            // All four files land flat in the folder, so the arguments can name them without a
            // path.
            foreach (var file in new[] { "Files/Matrix.xlsx", "Files/NoBrowserName.xlsx", "Files/SparseMatrix.xlsx", "RecordArguments.exe" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(dir, Path.GetFileName(file)));
            // The current directory is process-wide, so relative arguments and the runner's output
            // resolve inside this folder.
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Main's console output goes into a StringWriter; the finally restores the previous writer
        /// even if Main throws.
        /// </summary>
        private static (int exitCode, string output) Run(params string[] args)
        {
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                return (global::ParallelRunner.Program.Main(args), output.ToString());
            }
            finally
            {
                Console.SetOut(previous);
            }
        }

        [Fact]
        public void PrintsTheCombinationsOfTheMatrix()
        {
            // -m names the workbook and -p prints; one line per combination, numbered from 1, and
            // a capability shows only on rows that give it.
            var (exitCode, output) = Run("-m", "Matrix.xlsx", "-p");

            Assert.Equal(0, exitCode);
            Assert.Equal(new[]
            {
                "[1]:   browser=chrome, platform=LINUX, version=70, acceptInsecureCerts=true",
                "[2]:   browser=chrome, platform=LINUX, version=71, acceptInsecureCerts=true",
                "[3]:   browser=firefox, platform=WINDOWS, version=60",
            }, output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void RunsTheTestExecutableOncePerCombination()
        {
            // Runs the recording executable once per combination; the last argument begins with
            // '/' and is passed on.
            var (exitCode, output) = Run("-t", "RecordArguments.exe", "-m", "Matrix.xlsx", "-e", "Grid", "-o", "out", "/testcase:Login");

            Assert.Equal(0, exitCode);
            Assert.Contains("Run summary:", output);
            // The output folder gets a time-stamped subfolder per run of the program.
            var recorded = Directory.GetFiles(Path.Combine(dir), "*.args", SearchOption.AllDirectories).OrderBy(f => f).ToList();
            Assert.Equal(3, recorded.Count);
            for (var run = 1; run <= 3; run++)
            {
                var args = File.ReadAllLines(recorded[run - 1]);
                // Each run gets five arguments: the endpoint, its config file, its report folder,
                // a config setting and last the passed-on test case.
                Assert.Equal(5, args.Length);
                Assert.Equal("/ep:Grid", args[0]);
                Assert.StartsWith("/epcfp:", args[1]);
                Assert.EndsWith($"Run_{run}_RecordArguments_cfg.json", args[1]);
                Assert.StartsWith("/rf:", args[2]);
                Assert.EndsWith($"Run_{run}_RecordArguments_report", args[2]);
                Assert.Equal("/config:plugin.webdriver.attachToOpenSessions=false", args[3]);
                Assert.Equal("/testcase:Login", args[4]);
            }
            // The second run's config holds version 71, the second combination of the matrix.
            Assert.Contains("\"version\":\"71\"", File.ReadAllText(ConfigOf(recorded[1])));
        }

        /// <summary>
        /// Strips the ".args" the recording executable appends to its config path:
        /// "…/Run_2_RecordArguments_cfg.json.args" gives "…/Run_2_RecordArguments_cfg.json".
        /// </summary>
        private static string ConfigOf(string argsFile) => argsFile.Substring(0, argsFile.Length - ".args".Length);

        [Fact]
        public void ACapabilityGivenOnlyForALaterBrowserStaysInItsColumn()
        {
            // acceptInsecureCerts given only on the firefox row must appear on that row and not
            // move to the earlier chrome rows.
            var (exitCode, output) = Run("-m", "SparseMatrix.xlsx", "-p");

            Assert.Equal(0, exitCode);
            Assert.Equal(new[]
            {
                "[1]:   browser=chrome, platform=LINUX, version=70",
                "[2]:   browser=chrome, platform=LINUX, version=71",
                "[3]:   browser=firefox, platform=WINDOWS, version=60, acceptInsecureCerts=true",
            }, output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void WrongOptionPrintsTheUsage()
        {
            // An unknown option ends with exit code 1 and prints the usage.
            var (exitCode, output) = Run("-x");

            Assert.Equal(1, exitCode);
            Assert.Contains("Ranorex.ParallelRunner.exe -m <file> -p [-j]", output);
        }

        [Fact]
        public void MatrixWithoutBrowserNameIsRefused()
        {
            // A workbook without a BrowserName column is refused with exit code 1 and a message
            // naming the column.
            var (exitCode, output) = Run("-m", "NoBrowserName.xlsx", "-p");

            Assert.Equal(1, exitCode);
            Assert.Contains("does not contain a 'BrowserName' column", output);
        }
    }
}
