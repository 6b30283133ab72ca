/*
 * Describes one runnable test project entry: its executable, an optional test suite file, a run
 * label, run configurations and optimization flags. It also builds the display strings Name and
 * Details from these parts. Equality combines the composed Name with the executable path.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Client.Panel.Logic.Environment
{
    public sealed class TestProjectInfo
    {
        /// <summary>
        /// Composes the label from the suite file name, the run label and the project name. For
        /// example, suite name "S", label "Smoke" and project "P" give "S:Smoke (P)". Without the
        /// label this is "S (P)", and without a suite it is "Smoke (P)". With neither, the
        /// localized no-specific-suite text is used.
        /// </summary>
        public string Name
        {
            get
            {
                if (TestSuiteFileName.HasValue)
                {
                    return string.IsNullOrEmpty(ProjectRunLabel)
                        ? $"{TestSuiteFileName.Value.Name.Value} ({ProjectName})"
                        : $"{TestSuiteFileName.Value.Name.Value}:{ProjectRunLabel} ({ProjectName})";
                }
                return string.IsNullOrEmpty(ProjectRunLabel)
                    ? $"{Localization.Panel.RunNoSpecificTestSuite} ({ProjectName})"
                    : $"{ProjectRunLabel} ({ProjectName})";
            }
        }
        /// <summary>
        /// ProjectExecutable must be set before this is read. The second line is added only when
        /// some optimization is set.
        /// </summary>
        public string Details => $"Executable: {ProjectExecutable.File.Value}" + (Optimizations == Optimizations.None ? string.Empty : $"\nOptimizations: {OptimizationsDisplayString}");

        public string ProjectName { get; set; }
        public string ProjectRunLabel { get; set; }
        public AbsoluteFilePath ProjectExecutable { get; set; }
        public AbsoluteDirPath TestSuiteDirectory => ProjectExecutable.Directory;
        public List<RunConfigInfo> RunConfigs { get; set; }
        public string ConfigToRun { get; set; }
        public bool IsDefault { get; set; }
        public Optimizations Optimizations { get; set; }

        /// <summary>
        /// Uses the JSON form of the value with surrounding double quotes trimmed, so a value
        /// serialized as a quoted string shows bare.
        /// </summary>
        private string OptimizationsDisplayString
        {
            get
            {
                if (Optimizations == Optimizations.None)
                {
                    return string.Empty;
                }

                return JsonConvert.SerializeObject(Optimizations).Trim('"');
            }
        }

        // This is None in the case of a running "no specific testsuite" project.
        public Opt<FileName> TestSuiteFileName { get; set; } = Opt<FileName>.None;

        /// <summary>
        /// This constructor leaves ProjectExecutable null, so it must be assigned before Details,
        /// TestSuiteDirectory, Equals or GetHashCode are used.
        /// </summary>
        public TestProjectInfo()
        {
            RunConfigs = new List<RunConfigInfo>();
        }

        public TestProjectInfo(AbsoluteFilePath projExe)
        {
            ProjectExecutable = projExe;
            RunConfigs = new List<RunConfigInfo>();
        }

        public override bool Equals(object obj)
        {
            // Because Name is derived, equality also changes whenever the suite file, run label or
            // project name changes.
            return obj is TestProjectInfo other && other.Name.Equals(Name) && other.ProjectExecutable.Equals(ProjectExecutable);
        }

        public override int GetHashCode()
        {
            // Combines the two hashes over the same fields Equals compares, so equal objects hash
            // alike.
            return Name.GetHashCode() * 17 + ProjectExecutable.GetHashCode();
        }

        /// <summary>
        /// The RunConfigs list is new, so adding or removing entries on the copy leaves the
        /// original untouched. The RunConfigInfo items and the path values themselves are shared,
        /// not duplicated.
        /// </summary>
        public TestProjectInfo Copy()
        {
            return new TestProjectInfo()
            {
                ProjectName = ProjectName,
                ProjectRunLabel = ProjectRunLabel,
                ProjectExecutable = ProjectExecutable,
                ConfigToRun = ConfigToRun,
                IsDefault = IsDefault,
                TestSuiteFileName = TestSuiteFileName,
                RunConfigs = new List<RunConfigInfo>(RunConfigs),
                Optimizations = Optimizations
            };
        }
    }
}
