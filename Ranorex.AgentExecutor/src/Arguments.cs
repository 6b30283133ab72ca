/*
 * Parses the executor's command line and rewrites it into the argument string sent to the agent.
 * Parse fails when the test executable parameter or the agent is missing, or when building the
 * path or RunParams throws. It also reads the parent pid, artifact patterns, optimizations,
 * original working directory and the test suite lists. Parse then calls CreateAgentRunArguments,
 * which needs TestExecutable and TestExecutionArguments already set. That step strips locally used
 * parameters, forces a zipped report and records the report's directory as OutputPath.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Libs.Domain;
using Ranorex.Dex.Common.Types;
using Newtonsoft.Json;
using Ranorex.Libs;
using Ranorex.Libs.Linq;
using Ranorex.Common;

namespace Ranorex.AgentExecutor
{
    internal class Arguments
    {
        private const string ArtifactArg = "artifacts";
        public AbsoluteFilePath TestExecutable { get; private set; }
        public RunParams TestExecutionArguments { get; private set; }
        public string ArtifactPatterns { get; private set; }
        public Opt<AbsoluteDirPath> OriginalWorkingDirectory { get; private set; }
        public int ParentPid { get; private set; }

        public string AgentArgs { get; private set; }

        private Opt<DirPath> resultOutputBasePath = Opt<DirPath>.None;
        /// <summary>
        /// Stays "." until a report file name with a directory part is found while the agent
        /// arguments are built.
        /// </summary>
        public DirPath OutputPath => resultOutputBasePath.UnwrapOr(DirPath.FromString("."));
        private readonly IOutputWriter output;

        /// <remarks>
        /// During the optimization methods the key 'ts' or 'testsuite'
        /// will be saved to this variable. This means the name of the
        /// testsuite must be saved, or else we children test will not be supported.
        /// </remarks>
        public List<string> TestSuites { get; private set; }    // Testsuites currently in testrun

        /// <summary>
        /// Instance of cmdline executable arguments
        /// </summary>
        public Arguments(IOutputWriter outputWriter)
        {
            // These defaults apply whenever the optimization parameter is absent or cannot be
            // read.
            Optimizations = Optimizations.ReuseDirectoryForExecution | Optimizations.DetectChangesOnUpload;
            output = outputWriter;
        }

        public Optimizations Optimizations { get; private set; }

        // Parse
        public bool Parse(string args)
        {
            string opti;
            var cmdline = new CommandLine(args);
            if (!cmdline.Parameters.TryGetValue(
                AgentTestSuiteRunner.TestExecParam, out string path))
                return false;

            if (cmdline.Parameters.TryGetValue(
                AgentTestSuiteRunner.ProcessParam, out string parentPid))
                ParentPid = int.Parse(parentPid);

            if (cmdline.Parameters.TryGetValue(ArtifactArg, out string artifacts))
                ArtifactPatterns = artifacts;

            if (cmdline.Parameters.TryGetValue(AgentTestSuiteRunner.OptimizationParam, out opti))
                OptEx.Try(() => JsonConvert.DeserializeObject<Optimizations>($"\"{opti}\"")).Map(o => Optimizations = o);

            if (cmdline.Parameters.TryGetValue(
                AgentTestSuiteRunner.OriginalWorkingDirParam, out string originalWorkingDir))
            {
                OriginalWorkingDirectory = AbsoluteDirPath.FromString(originalWorkingDir).ToOpt();
            }
            else
            {
                OriginalWorkingDirectory = Opt<AbsoluteDirPath>.None;
            }

            // Values from both "ts" and "testsuite" are appended, so suites given under either
            // name all end up in the list.
            TestSuites = new List<string>();
            if (cmdline.ParameterLists.ContainsKey("ts"))
                TestSuites.AddRange(cmdline.ParameterLists["ts"]);
            if (cmdline.ParameterLists.ContainsKey("testsuite"))
                TestSuites.AddRange(cmdline.ParameterLists["testsuite"]);

            try
            {
                TestExecutable = path.ToFilePath().ToAbsolute();
                TestExecutionArguments = new RunParams(cmdline);
                if (TestExecutionArguments.Agent.IsNullOrEmpty())
                    return false;
            }
            catch (Exception)
            {
                // Any exception while resolving the path or building RunParams makes Parse return
                // false instead of propagating.
                return false;
            }

            AgentArgs = CreateAgentRunArguments(cmdline);
            return true;
        }

        private string CreateAgentRunArguments(CommandLine cmdline)
        {
            // These parameters are removed so they are not forwarded in the agent's argument
            // string.
            cmdline.Remove(AgentTestSuiteRunner.AgentArgument);
            cmdline.Remove(AgentTestSuiteRunner.ShortAgentArgument);
            cmdline.RemoveExecutableArgument();
            cmdline.Remove(AgentTestSuiteRunner.TestExecParam);
            cmdline.Remove(AgentTestSuiteRunner.OriginalWorkingDirParam);

            string zippedReportFileName = null;

            // A zipped report name wins over a plain one; using the plain report name prints a
            // warning, since the agent always produces a zipped report.
            if (!TestExecutionArguments.ZipReportFileName.IsNullOrEmpty())
            {
                zippedReportFileName = TestExecutionArguments.ZipReportFileName;
            }
            else if (!TestExecutionArguments.ReportFileName.IsNullOrEmpty())
            {
                zippedReportFileName = TestExecutionArguments.ReportFileName;
                output.Write(Localization.UnzippedReportFileNameWarning);
            }

            // Both short and long report options are removed and "zr" is set, so only the
            // rewritten "rf" below reaches the agent.
            cmdline.Remove("zrf");
            cmdline.Remove("zipreportfile");
            cmdline.Remove("rf");
            cmdline.Remove("reportfile");
            cmdline.Set("zr");

            // When RunParams carries JIRA credentials they are written back as "jiu" and "jip",
            // with the password converted to plain text.
            if(TestExecutionArguments.JiraParams?.Credentials.HasValue == true)
            {
                cmdline.Set("jiu", TestExecutionArguments.JiraParams.Credentials.Value.Username.QuoteIfNeeded());
                cmdline.Set("jip", TestExecutionArguments.JiraParams.Credentials.Value.Password.ToUnsecureString());
            }

            if (zippedReportFileName != null)
            {
                var filename = Path.GetFileName(zippedReportFileName);
                // Example: "out\run.zip" gives OutputPath "out" and rf "run." plus the report
                // extension; with no directory part OutputPath stays ".".
                resultOutputBasePath = Path.GetDirectoryName(zippedReportFileName).NotEmptyAsOpt()
                    .Map(dir => DirPath.FromString(dir));

                cmdline.Set(
                    "rf",
                    Path.ChangeExtension(
                        filename, $".{FileExtensions.ReportExtension}"));
            }

            // The quoted executable file name comes first, followed by the remaining command line.
            return $"{TestExecutable.File.Value.QuoteIfNeeded()} {cmdline.ToString()}";
        }
    }
}
