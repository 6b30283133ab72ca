/*
 * Turns parsed command-line options into read-only run settings. The constructor reads each option
 * from the CommandLine's Parameters or ParameterLists, usually trying a long name and then a short
 * alias, and stores it in a readonly field; an absent option leaves the field null or false.
 * Key=value list options are split into dictionaries by ParseParameters and
 * ParseTestCaseParameters, and Jira options go to RunJiraParams.Parse. The report and zip-report
 * paths are resolved on first request and then cached; resolving adds a default extension,
 * resolves placeholders and creates the target directory. RunJiraParams holds optional Jira
 * credentials and a task override list that IsTaskEnabled evaluates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Common.Extensions;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Contracts.Credential;
using Ranorex.Core.Reporting;
using Ranorex.Core.Resolver;

namespace Ranorex.Core.Testing
{
    using Path = System.IO.Path;
    class RunParams
    {
        /// <summary>
        /// Global parameters from every 'param' entry and then every 'pa' entry, so a 'pa' value
        /// wins when the same name appears in both.
        /// </summary>
        public readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

        /// <summary>
        /// Filled from 'config' entries and then 'cfg' entries; a later entry overwrites an earlier
        /// one with the same name.
        /// </summary>
        public readonly Dictionary<string, string> ConfigParameters = new Dictionary<string, string>();

        /// <summary>
        /// Filled from 'tcdr', 'testcontainerdatarange' and 'testcasedatarange', in that order, so
        /// the last of these lists wins on a repeated key.
        /// </summary>
        public readonly Dictionary<string, string> DataRange = new Dictionary<string, string>();

        /// <summary>
        /// [ 'tcp:ts1=5', ... ]
        /// </summary>
        public readonly IDictionary<string, IDictionary<string, string>> TestContainerParameters =
            new Dictionary<string, IDictionary<string, string>>();

        public readonly bool ShowHelp;

        public readonly bool MaintenanceMode;

        public readonly string TestSuiteFilename;

        public readonly string TestContainerNameOrId;

        public readonly string TestModuleName;

        public readonly string TestModuleGuid;

        public readonly string RunConfigName;

        public readonly string ReportFileName;

        public readonly string ZipReportFileName;

        public readonly bool ShouldZipReport;

        public readonly bool ShouldCreateJUnitReport;

        public readonly bool AddTestIdToJUnitReport;

        public readonly bool ShowJUnitErrAfterStdOut;

        public readonly string VideoRecordingMode;

        public readonly string VideoRecordingSource;

        public readonly string RunLabel;

        public readonly string RunId;

        public readonly string SutVersion;

        public readonly bool ShouldListGlobalParameters;

        public readonly string WriteSuiteResult;

        public readonly string Endpoint;

        public readonly string EndpointConfiguration;

        public readonly string EndpointConfigurationFilePath;

        public readonly string Agent;

        public readonly bool ShowProgressDialog;

        public readonly bool ShouldListConfigParameters;

        /// <summary>
        /// Null when none of the three list aliases was given; otherwise it holds the list exactly
        /// as the command line produced it.
        /// </summary>
        public readonly List<string> ListTestContainerParameters;

        public readonly string TrYamlFile;

        public readonly string ReportDescription;

        internal readonly string TestModuleEntryGuid;

        internal readonly string RunUntilEntryGuid;

        internal readonly string RunConfigFromTestContainerId;

        /// <summary>
        /// Raw report level text, null when neither 'reportlevel' nor 'rl' was given;
        /// HasReportLevel and GetReportLevel both rely on that null.
        /// </summary>
        readonly string ReportLevel;

        /// <summary>
        /// Cache for GetReportFileName; once it is non-null it is returned as is, so path
        /// resolution and directory creation are not repeated.
        /// </summary>
        string evaluatedReportFileName;

        /// <summary>
        /// Cache for GetZipReportFileName; once set, later calls return it regardless of the
        /// default they pass in.
        /// </summary>
        string evaluatedZipReportFileName;

        public RunTestRailsParams TestRailParam { get; }

        public RunJiraParams JiraParams { get; }

        public bool HasReportLevel => ReportLevel != null;

        /// <summary>
        /// Each option that has a long name and an alias reads the long name first and consults the
        /// alias only when the long name is absent, so if both are given the long name wins.
        /// </summary>
        public RunParams(CommandLine cmd)
        {
            if (cmd.Parameters.ContainsKey("help") ||
                cmd.Parameters.ContainsKey("?"))
            {
                ShowHelp = true;
            }

            if (cmd.Parameters.ContainsKey("maintenancemode") ||
                cmd.Parameters.ContainsKey("m"))
            {
                MaintenanceMode = true;
            }

            // The YAML file is read before the TestRail block because its presence relaxes the
            // credential requirements there.
            if (!cmd.Parameters.TryGetValue("tryamlfile", out TrYamlFile))
            {
                cmd.Parameters.TryGetValue("tryf", out TrYamlFile);
            }

            // Without a YAML file both 'truser' and 'trpass' are mandatory, and 'truser' is
            // checked first; with a YAML file either one may be omitted.
            if (cmd.Parameters.ContainsKey("testrail") || !String.IsNullOrEmpty(TrYamlFile))
            {
                if (!cmd.Parameters.TryGetValue("truser", out var testRailUser) && string.IsNullOrEmpty(TrYamlFile))
                {
                    throw new ArgumentException("Provide a username via argument 'truser'.");
                }
                if (!cmd.Parameters.TryGetValue("trpass", out var testRailPass) && string.IsNullOrEmpty(TrYamlFile))
                {
                    throw new ArgumentException("Provide password or API key via argument 'trpass'.");
                }

                // TestRailParam is created only when a user or a password is present, so a YAML
                // file given without credentials leaves it null.
                if (!string.IsNullOrEmpty(testRailUser) || !string.IsNullOrEmpty(testRailPass))
                {
                    cmd.Parameters.TryGetValue("trrunid", out var testRailRunId);
                    cmd.Parameters.TryGetValue("trrunname", out var testRailRunName);

                    var testRailUploadVideoMode = cmd.Parameters.ContainsKey("trvideo");

                    var testRailUploadReportMode = cmd.Parameters.ContainsKey("truploadreport");

                    var testRailUploadScreenshotsMode = cmd.Parameters.ContainsKey("truploadscreenshots");

                    TestRailParam = new RunTestRailsParams(
                        testRailUser,
                        testRailPass,
                        testRailRunId,
                        testRailRunName,
                        testRailUploadVideoMode,
                        testRailUploadReportMode,
                        testRailUploadScreenshotsMode);
                }
            }

            if (cmd.Parameters.ContainsKey("listglobalparams") ||
                cmd.Parameters.ContainsKey("lp"))
            {
                ShouldListGlobalParameters = true;
            }

            // Three aliases are tried in order, 'testcontainer', 'testcase' and 'tc'; the first
            // one present wins.
            if (!cmd.Parameters.TryGetValue("testcontainer", out TestContainerNameOrId) &&
                !cmd.Parameters.TryGetValue("testcase", out TestContainerNameOrId))
            {
                cmd.Parameters.TryGetValue("tc", out TestContainerNameOrId);
            }

            if (!cmd.Parameters.TryGetValue(
                "runconfigfromtestcontainer",
                out RunConfigFromTestContainerId))
            {
                cmd.Parameters.TryGetValue("rct", out RunConfigFromTestContainerId);
            }

            if (!cmd.Parameters.TryGetValue("testsuite", out TestSuiteFilename))
            {
                cmd.Parameters.TryGetValue("ts", out TestSuiteFilename);
            }

            if (!cmd.Parameters.TryGetValue("ReportDescription", out ReportDescription))
            {
                cmd.Parameters.TryGetValue("rd", out ReportDescription);
            }

            if (!cmd.Parameters.TryGetValue("runconfig", out RunConfigName))
            {
                cmd.Parameters.TryGetValue("rc", out RunConfigName);
            }

            if (!cmd.Parameters.TryGetValue("reportfile", out ReportFileName))
            {
                cmd.Parameters.TryGetValue("rf", out ReportFileName);
            }

            if (!cmd.Parameters.TryGetValue("zipreportfile", out ZipReportFileName))
            {
                cmd.Parameters.TryGetValue("zrf", out ZipReportFileName);
            }

            if (cmd.Parameters.ContainsKey("zipreport") ||
                cmd.Parameters.ContainsKey("zr"))
            {
                ShouldZipReport = true;
            }

            if (cmd.Parameters.ContainsKey("junit") ||
                cmd.Parameters.ContainsKey("ju"))
            {
                ShouldCreateJUnitReport = true;
            }

            if (cmd.Parameters.ContainsKey("junitaddtestid") ||
                cmd.Parameters.ContainsKey("ju"))
            {
                AddTestIdToJUnitReport = true;
            }

            if (cmd.Parameters.ContainsKey("junitreportshowstdaftererr") ||
                cmd.Parameters.ContainsKey("ju"))
            {
                ShowJUnitErrAfterStdOut = false;
            }

            if (cmd.Parameters.TryGetValue("videorecording", out var videoRecordingMode) ||
                cmd.Parameters.TryGetValue("vr", out videoRecordingMode))
            {
                VideoRecordingMode = videoRecordingMode;
            }

            if (cmd.Parameters.TryGetValue("videorecordingsource",
                    out var videoRecordingSource) ||
                cmd.Parameters.TryGetValue("vrs", out videoRecordingSource))
            {
                VideoRecordingSource = videoRecordingSource;
            }

            if (!cmd.Parameters.TryGetValue("reportlevel", out ReportLevel))
            {
                cmd.Parameters.TryGetValue("rl", out ReportLevel);
            }

            if (!cmd.Parameters.TryGetValue("module", out TestModuleName))
            {
                cmd.Parameters.TryGetValue("mo", out TestModuleName);
            }

            if (!cmd.Parameters.TryGetValue("runlabel", out RunLabel))
            {
                cmd.Parameters.TryGetValue("rul", out RunLabel);
            }

            // These two options have no short alias.
            cmd.Parameters.TryGetValue("runid", out RunId);
            cmd.Parameters.TryGetValue("sutversion", out SutVersion);

            if (!cmd.Parameters.TryGetValue("endpoint", out Endpoint))
            {
                cmd.Parameters.TryGetValue("ep", out Endpoint);
            }

            if (!cmd.Parameters.TryGetValue(
                "endpointconfig",
                out EndpointConfiguration))
            {
                cmd.Parameters.TryGetValue("epc", out EndpointConfiguration);
            }

            if (!cmd.Parameters.TryGetValue(
                "endpointconfigfilepath",
                out EndpointConfigurationFilePath))
            {
                cmd.Parameters.TryGetValue("epcfp", out EndpointConfigurationFilePath);
            }

            if (!cmd.Parameters.TryGetValue(
                    AgentTestSuiteRunner.AgentArgument,
                    out Agent))
            {
                cmd.Parameters.TryGetValue(
                    AgentTestSuiteRunner.ShortAgentArgument,
                    out Agent);
            }

            cmd.Parameters.TryGetValue("modulebyentryguid", out TestModuleEntryGuid);
            // A value that is not a GUID is reset to null instead of causing an error.
            if (TestModuleEntryGuid != null &&
                !System.Guid.TryParse(TestModuleEntryGuid, out _))
            {
                TestModuleEntryGuid = null;
            }

            cmd.Parameters.TryGetValue("rununtilentryguid", out RunUntilEntryGuid);

            cmd.Parameters.TryGetValue("writesuiteresultfile", out WriteSuiteResult);

            // && binds tighter than ||, so maintenance mode always shows the dialog. Otherwise the
            // dialog needs both no 'hideprogressdialog' and no YAML file; for example, a YAML file
            // without maintenance mode gives false.
            ShowProgressDialog = MaintenanceMode ||
                                 !cmd.Parameters.ContainsKey("hideprogressdialog") &&
                                 string.IsNullOrEmpty(TrYamlFile);

            // When the module name itself parses as a GUID it is also stored as TestModuleGuid; a
            // null name fails TryParse and leaves TestModuleGuid null.
            if (System.Guid.TryParse(TestModuleName, out _))
            {
                TestModuleGuid = TestModuleName;
            }

            if (cmd.ParameterLists.TryGetValue("param", out var param))
            {
                ParseParameters(param, Parameters);
            }

            if (cmd.ParameterLists.TryGetValue("pa", out param))
            {
                ParseParameters(param, Parameters);
            }

            if (cmd.Parameters.ContainsKey("listconfigparams") ||
                cmd.Parameters.ContainsKey("lcp"))
            {
                ShouldListConfigParameters = true;
            }

            if (cmd.ParameterLists.TryGetValue("config", out param))
            {
                ParseParameters(param, ConfigParameters);
            }

            if (cmd.ParameterLists.TryGetValue("cfg", out param))
            {
                ParseParameters(param, ConfigParameters);
            }

            if (cmd.ParameterLists.TryGetValue("tcdr", out param))
            {
                ParseParameters(param, DataRange);
            }

            if (cmd.ParameterLists.TryGetValue("testcontainerdatarange", out param))
            {
                ParseParameters(param, DataRange);
            }

            if (cmd.ParameterLists.TryGetValue("testcasedatarange", out param))
            {
                ParseParameters(param, DataRange);
            }

            // Three list aliases are tried in order, 'listtestcontainerparams',
            // 'listtestcaseparams' and 'ltcpa'; the first one present wins.
            if (!cmd.ParameterLists.TryGetValue(
                    "listtestcontainerparams",
                    out ListTestContainerParameters) &&
                !cmd.ParameterLists.TryGetValue(
                    "listtestcaseparams",
                    out ListTestContainerParameters))
            {
                cmd.ParameterLists.TryGetValue("ltcpa", out ListTestContainerParameters);
            }

            // The three container-parameter lists merge into one dictionary; 'testcontainerparam'
            // entries are parsed last and overwrite earlier values for the same container and
            // name.
            if (cmd.ParameterLists.TryGetValue("tcpa", out param))
            {
                ParseTestCaseParameters(param, TestContainerParameters);
            }

            if (cmd.ParameterLists.TryGetValue("testcaseparam", out param))
            {
                ParseTestCaseParameters(param, TestContainerParameters);
            }

            if (cmd.ParameterLists.TryGetValue("testcontainerparam", out param))
            {
                ParseTestCaseParameters(param, TestContainerParameters);
            }

            // Jira options come from the single-value parameters; when they are absent, Parse
            // still returns an instance holding defaults.
            JiraParams = RunJiraParams.Parse(cmd.Parameters);
        }

        /// <summary>
        /// The directory of the default path serves as the base for a relative ZipReportFileName.
        /// For example, 'out' with the default 'C:\r\x.rxzlog' resolves to 'C:\r\out.rxlog' before
        /// placeholders are resolved; Path.GetDirectoryName can return null for a root path, hence
        /// the empty-string fallback.
        /// </summary>
        public string GetZipReportFileName(string defaultZipReportFileName)
        {
            evaluatedZipReportFileName ??= GetEvaluatedFileName(
                ZipReportFileName,
                Path.GetDirectoryName(defaultZipReportFileName) ?? string.Empty);

            // When no zip name was given, evaluation yields null or empty and the default is
            // stored in its place; that value is cached too, so later calls ignore their argument.
            if (string.IsNullOrEmpty(evaluatedZipReportFileName))
            {
                evaluatedZipReportFileName = defaultZipReportFileName;
            }

            return evaluatedZipReportFileName;
        }

        /// <summary>
        /// An empty base directory makes a relative name resolve against the current directory;
        /// when no report file was requested the result stays null and evaluation is simply
        /// repeated on the next call.
        /// </summary>
        public string GetReportFileName()
        {
            evaluatedReportFileName ??= GetEvaluatedFileName(
                ReportFileName,
                string.Empty);

            return evaluatedReportFileName;
        }

        /// <summary>
        /// Without an explicit level, the Info level's string form is used, so both paths go
        /// through ReportLevel.Parse.
        /// </summary>
        public Ranorex.ReportLevel GetReportLevel()
        {
            var levelStr = ReportLevel ?? Ranorex.ReportLevel.Info.ToString();
            return Ranorex.ReportLevel.Parse(levelStr);
        }

        #region helper methods

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise 'run' with defaultDir 'C:\out'
        /// becomes 'run.rxlog', then 'C:\out\run.rxlog', then an absolute path; a rooted fileName
        /// makes Path.Combine ignore defaultDir.
        /// </summary>
        static string GetEvaluatedFileName(string fileName, string defaultDir)
        {
            var result = fileName;
            if (!string.IsNullOrEmpty(fileName))
            {
                fileName = AddExtensionIfMissing(fileName, ".rxlog");
                fileName = Path.Combine(defaultDir, fileName);
                fileName = Path.GetFullPath(fileName);

                // Placeholders are resolved only after the path is absolute, and the directory of
                // the resolved path is created, so the returned path can be written to directly.
                result = TestReport.ResolvePlaceholders(fileName);
                var directory = Path.GetDirectoryName(result);
                if (!String.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }

            return result;
        }

        static string AddExtensionIfMissing(string fileName, string ext)
        {
            if (HasNoExtension(fileName))
            {
                fileName += ext;
            }

            return fileName;
        }

        /// <summary>
        /// Returns false when the file-name part is blank, for example a path ending in a
        /// separator, so a directory-only value such as 'reports\' gets no extension appended.
        /// </summary>
        static bool HasNoExtension(string fileName)
        {
            return !Path.GetFileName(fileName).IsNullOrWhiteSpace() &&
                   Path.GetExtension(fileName) == string.Empty;
        }

        /// <summary>
        /// Entries without '=' are skipped, and a repeated key overwrites the earlier value.
        /// </summary>
        static void ParseParameters(
            IEnumerable<string> paramList,
            Dictionary<string, string> parameters)
        {
            foreach (var param in paramList)
            {
                int i;
                if ((i = param.IndexOf('=')) != -1)
                {
                    // Only the key is trimmed, and the value keeps its spaces and any further '='
                    // signs: ' a = b=c' gives key 'a' and value ' b=c'.
                    parameters[param.Substring(0, i).Trim()] = param.Substring(i + 1);
                }
            }
        }

        /// <summary>
        /// Groups 'container:name=value' entries by container: 'tc1:x=5' gives i=3 and j=5, so the
        /// container is 'tc1', the name is Substring(4, 1) = 'x' and the value is '5'.
        /// </summary>
        static void ParseTestCaseParameters(
            IEnumerable<string> paramList,
            IDictionary<string, IDictionary<string, string>> parameters)
        {
            foreach (var param in paramList)
            {
                int i;
                if ((i = param.IndexOf(':')) > -1)
                {
                    int j;
                    // An entry is ignored when it lacks ':' or '=', or when its first '=' comes
                    // before its first ':', as in 'x=1:y'.
                    if ((j = param.IndexOf('=')) > -1 && i < j)
                    {
                        var testContainerId = param.Substring(0, i).Trim();
                        if (!parameters.ContainsKey(testContainerId))
                        {
                            parameters[testContainerId] = new Dictionary<string, string>();
                        }

                        // Only the container id is trimmed; the name between ':' and '=' and the
                        // value are kept verbatim, and a repeated name for the same container
                        // overwrites the earlier value.
                        parameters[testContainerId][param.Substring(i + 1, j - (i + 1))] = param.Substring(j + 1);
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds Jira options parsed from the command line; instances are created only through Defaults
    /// or Parse.
    /// </summary>
    sealed class RunJiraParams
    {
        /// <summary>
        /// Reserved task names: a listed 'off' disables every task and a listed 'on' enables every
        /// task in IsTaskEnabled.
        /// </summary>
        static readonly CIName On = new CIName("on");
        static readonly CIName Off = new CIName("off");

        /// <summary>
        /// An empty list means no override; IsTaskEnabled then returns None.
        /// </summary>
        List<CIName> taskOverrideSet = new List<CIName>();

        RunJiraParams()
        {
        }

        public static RunJiraParams Defaults()
        {
            return new RunJiraParams();
        }

        /// <summary>
        /// Reads the task list from 'jiratasks' or 'jit' and credentials from 'jirauser'/'jiu' and
        /// 'jirapass'/'jip'; an absent task list becomes an empty one.
        /// </summary>
        public static RunJiraParams Parse(IDictionary<string, string> parameters)
        {
            var result = Defaults();

            // Splits on ',' and ';', trims each part and drops blanks: 'a; b,,c' gives a, b and c.
            static List<CIName> TaskNamesFromArgList(string argList)
            {
                return argList
                    .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => s.Trim())
                    .Where(s => s.Length > 0)
                    .Select(s => new CIName(s))
                    .ToList();
            }

            result.taskOverrideSet = TaskNamesFromArgList(
                Arg("jiratasks", "jit", string.Empty));

            var jiraUser = Arg<string>("jirauser", "jiu", null);
            var jiraPass = Arg<string>("jirapass", "jip", null);
            // Credentials are set only when both user and password were found; if either one is
            // missing, Credentials stays None.
            if (jiraUser != null && jiraPass != null)
            {
                result.Credentials = Opt.From(new Credentials(jiraUser, jiraPass));
            }

            return result;

            // local methods

            T Arg<T>(string key, string shortKey, T defaultValue)
            {
                // A long-name value that fails conversion to T falls through to the short name and
                // then to the default.
                if (FindArg(key, out T result))
                {
                    return result;
                }

                if (FindArg(shortKey, out result))
                {
                    return result;
                }

                return defaultValue;
            }

            bool FindArg<T>(string key, out T result)
            {
                // The lookup uses the lowercased key, and a value that ValueConverter cannot
                // convert to T counts as absent.
                if (parameters.TryGetValue(key.ToLowerInvariant(), out var arg) &&
                    ValueConverter.TryFromString<T>(arg, out var r))
                {
                    result = (T)r;
                    return true;
                }

                result = default;
                return false;
            }
        }

        public Opt<Credentials> Credentials { get; private set; } = Opt<Credentials>.None;

        /// <summary>
        /// Precedence runs 'off', then 'on', then the task's own name. With the list 'a;b', task a
        /// gives true and task c gives false; with 'on,off', every task gives false.
        /// </summary>
        public Opt<bool> IsTaskEnabled(CIName taskName)
        {
            if (taskOverrideSet.Contains(Off))
            {
                return false.ToOpt();
            }

            if (taskOverrideSet.Contains(On))
            {
                return true.ToOpt();
            }

            if (taskOverrideSet.Contains(taskName))
            {
                return true.ToOpt();
            }

            // A non-empty list that does not name the task disables it; an empty list yields None,
            // meaning no override.
            if (taskOverrideSet.Count > 0)
            {
                return false.ToOpt();
            }

            return Opt<bool>.None;
        }
    }
}
