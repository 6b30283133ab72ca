/*
 * Finds the solution file for a given file, either the file itself or the first one found walking
 * up parent directories, and reads its version from the first line that starts with the tag. That
 * version, cut to three parts, is compared with a fixed minimum and with the latest
 * breaking-change version. A version in range but older than the latest has its tag lines
 * rewritten in place. Each outcome carries a result type and a formatted localized message, and
 * search failures are logged and reported as not found.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using NLog;
using Ranorex.Common.Types;
using Ranorex.Common.IO;
using Ranorex.Common.Extensions;
using Ranorex.Libs;
using Ranorex.Libs.Domain;

namespace Ranorex.Core.Upgrading
{
    /// <summary>
    /// Version check before test execution:
    /// - Do nothing if the solution version is up to date (latest breaking change version),
    /// - Ask to upgrade solution, if it is outdated within the same major-0.minor-0 version,
    /// - Error otherwise.
    /// </summary>
    internal sealed class VersionChecker
    {
        private const string Tag = "# Ranorex Studio";
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Solutions below this version are rejected as too old.
        /// </summary>
        private static readonly Version MinSupportedVersion = new Version(7, 0, 0);
        private static readonly IFileSystemService fileSys = BaseServices.FileSystem;

        public enum ResultType
        {
            /// <summary>
            /// Solution version is up to date.
            /// </summary>
            VersionUpToDate,
            /// <summary>
            /// Version tag/file updated.
            /// </summary>
            VersionUpdated,
            /// <summary>
            /// Solution version is newer than plugin version.
            /// </summary>
            VersionTooNew,
            /// <summary>
            /// No ".rxlsn" version file found in container file's directory tree.
            /// </summary>
            VersionFileNotFound,
            /// <summary>
            /// On ".rxlsn" file found, but no version tag found or interpreted.
            /// </summary>
            VersionNotFound,
            /// <summary>
            /// Solution version is too old.
            /// </summary>
            VersionTooLow,
        }


        public class CheckResult
        {
            public Readable Message { get; }
            public ResultType Type { get; }


            public CheckResult(ResultType type, Readable message)
            {
                Type = type;
                Message = message;
            }
        }


        /// <summary>
        /// Checks in order: no solution file gives VersionFileNotFound, no readable tag gives
        /// VersionNotFound, below 7.0.0 gives VersionTooLow, above the latest gives VersionTooNew,
        /// equal gives VersionUpToDate, and anything else is upgraded. Example: with latest 9.3.0,
        /// a solution at 8.2 becomes 8.2.0, lies between, and is rewritten to 9.3.0.
        /// </summary>
        public static CheckResult CheckAndUpgrade(AbsoluteFilePath file)
        {
            var slnOpt = file.File.Extension.Equals(FileExtensions.Solution)
                       ? file.ToOpt()
                       : FindSolutionFile(file.Directory);
            if (!slnOpt.TryGetValue(out var slnFile))
            {
                return new CheckResult(ResultType.VersionFileNotFound,
                    new Readable(string.Format(CoreResources.VersionCheckNoSln2A, FileExtensions.Solution, file.Directory)));
            }

            if (!VersionFromRanorexSolution(slnFile).TryGetValue(out var slnVersion))
            {
                return new CheckResult(ResultType.VersionNotFound,
                    new Readable(string.Format(CoreResources.VersionCheckTagNotFound2A, slnOpt, FileExtensions.Solution)));
            }

            // Cutting to three parts makes 9.3 and 9.3.0 compare equal, because Version treats a
            // missing build (-1) as lower than 0; any revision part is dropped.
            var min = WithDigits(MinSupportedVersion, 3);
            var max = WithDigits(RanorexVersionInfo.LatestBreakingChangeVersion, 3);
            var slnView = WithDigits(slnVersion, 3);

            if (slnView < min)
            {
                return new CheckResult(ResultType.VersionTooLow,
                    new Readable(string.Format(CoreResources.VersionCheckSolutionTooOld2A, slnView, min)));
            }

            if (slnView > max)
            {
                return new CheckResult(ResultType.VersionTooNew,
                    new Readable(string.Format(CoreResources.VersionCheckSolutionTooNew3A, slnOpt.Value, slnView, RanorexVersionInfo.LatestBreakingChangeVersion.ToString(3))));
            }

            if (slnView == max)
            {
                return new CheckResult(ResultType.VersionUpToDate,
                    new Readable(CoreResources.VersionCheckUpToDate));
            }

            Upgrade(slnFile, 3);

            return new CheckResult(ResultType.VersionUpdated,
                new Readable(string.Format(CoreResources.VersionCheckUpdated2A, slnView, RanorexVersionInfo.LatestBreakingChangeVersion)));
        }


        /// <summary>
        /// Lines are trimmed before the case-insensitive tag match, and the text after the tag is
        /// parsed as a full version or else as a bare major number: 9.3.1 gives 9.3.1, a lone 9
        /// gives 9.0.0, anything else gives None.
        /// </summary>
        private static Opt<Version> VersionFromRanorexSolution(AbsoluteFilePath path)
        {
            var tag = fileSys.File.ReadLines(path)
                .Select(s => s.Trim())
                .FirstOrDefault(l => l.StartsWith(Tag, StringComparison.OrdinalIgnoreCase));
            if (tag == null)
                return Opt<Version>.None;

            // Removes exactly the tag's length; since the match ignores case, any casing of the
            // tag is accepted.
            var verString = tag.Remove(0, Tag.Length);
            if (Version.TryParse(verString, out var version))
                return version.ToOpt();

            if (int.TryParse(verString, out var major))
                return new Version(major, 0, 0).ToOpt();

            return Opt<Version>.None;
        }


        /// <summary>
        /// Every line containing the tag anywhere, not just the first such line, is replaced by the
        /// tag plus the latest version with the given number of parts; other lines are copied as
        /// they are. AppendLine rejoins them with Environment.NewLine endings.
        /// </summary>
        private static void Upgrade(AbsoluteFilePath slnFile, int digits)
        {
            var lines = fileSys.File.ReadAllLines(slnFile);
            var sb = new StringBuilder();
            foreach (var line in lines)
            {
                // Upgrade ".rxlsn" file tag
                if (line.IndexOf(Tag, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    sb.AppendLine($"{Tag} {RanorexVersionInfo.LatestBreakingChangeVersion.ToString(digits)}");
                }
                else
                {
                    sb.AppendLine(line);
                }
            }

            fileSys.WriteTextFile(slnFile, sb.ToString(), StringTools.SafeUtf8Encoding);
        }


        /// <summary>
        /// Negative parts, which Version uses for unset minor or build, become 0, so Version(9, 3)
        /// with build -1 becomes 9.3.0. A digit count other than 1 to 3 returns the input
        /// unchanged.
        /// </summary>
        private static Version WithDigits(Version input, int digits)
        {
            var major = Math.Max(input.Major, 0);
            var minor = Math.Max(input.Minor, 0);
            var build = Math.Max(input.Build, 0);
            switch (digits)
            {
                case 1:
                    return new Version(major, 0);
                case 2:
                    return new Version(major, minor);
                case 3:
                    return new Version(major, minor, build);
                default:
                    return input;
            }
        }


        /// <summary>
        /// Search for ".rxlsn" file upwards from given <paramref name="baseDir"/>
        /// and choose the first found.
        /// </summary>
        static Opt<AbsoluteFilePath> FindSolutionFile(AbsoluteDirPath baseDir)
        {
            try
            {
                // Walks from baseDir up to the root; the first directory holding any matching file
                // wins, and within it the first enumerated file is taken.
                for (var dir = new DirectoryInfo(baseDir.Value); dir != null; dir = dir.Parent)
                {
                    var slnFile = fileSys.Directory
                        .EnumerateFiles(dir.FullName.ToAbsoluteDirPath(), new Pattern("*" + FileExtensions.Solution.Value))
                        .FirstOrDefault();

                    if (slnFile != null)
                        return slnFile.ToOpt();
                }

                return Opt<AbsoluteFilePath>.None;
            }
            catch (Exception ex)
            {
                // Any exception during the search, such as an unreadable directory, counts as not
                // found, so the check returns VersionFileNotFound instead of throwing.
                logger.Warn(ex, "Version check failed to search for *.rxlsn file.");
                return Opt<AbsoluteFilePath>.None;
            }
        }
    }
}
