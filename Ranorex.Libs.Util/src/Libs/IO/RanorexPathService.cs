/*
 * Locates Ranorex configuration and license files on disk. The constructor registers one
 * ProbeOrderList for each RanorexFile value. Each list gives the folders to search, the candidate
 * file names, a search strategy and, optionally, a default folder for creating the file. Read
 * lookups search those folders through CascadingDirectories, and create lookups join the default
 * folder with the first candidate name; the public Get methods are built from these two. In
 * non-beta builds the constructor also copies a config file from an older major version to the
 * create location when the current version's file is missing. File system, assembly location and
 * environment access come in through injected interfaces, and the constructor is private, so
 * instances come from CreateDefault or Create.
 */
namespace Ranorex.Libs.IO
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Ranorex.Common;
    using Ranorex.Common.IO;
    using Ranorex.Common.Types;
    using Ranorex.Common.Util;
    using Ranorex.Common.Validation;
    using Ranorex.Common.Extensions;
    using Ranorex.Core;

    /// <summary>
    /// Ranorex Path service. Implemented as dependency injected service for
    /// better testability.
    /// </summary>
    internal sealed class RanorexPathService : IRanorexPathService
    {
        /// <summary>
        /// These two variables and the two command line options below them can name a folder that
        /// holds the license or license manager file. Those folders are searched before the bin and
        /// ProgramData folders.
        /// </summary>
        public const string LicenseFileLocationEnvVar = "RANOREX_LICENSE_FILE_LOCATION";
        public const string LicenseMangagerFileLocationEnvVar = "RANOREX_LICENSE_MANAGER_FILE_LOCATION";
        public const string LicenseFileLocationCmdLineParam = "licpath";
        public const string LicenseMangagerFileLocationCmdLineParam = "licmngrpath";
        public const string RanorexLicenseFileName = "Ranorex3.lic";
        /// <summary>
        /// The license manager file is looked for under two names, this server name first and then
        /// the solution name.
        /// </summary>
        public const string RanorexLicenseManagerFileName = "Ranorex3_Server.lic";
        public const string RanorexLicenseManagerFileNameInSolution = "RanorexLicenseManager.lic";

        /// <summary>
        /// {0} takes a major version number, so major 9 gives RanorexConfig9.xml, and the
        /// version-independent config passes an empty string, giving RanorexConfig.xml.
        /// </summary>
        private const string UserConfigFileNameFormat = "RanorexConfig{0}.xml";
        private const string UiConfigFileNameFormat = "RanorexUiConfig{0}.xml";
        /// <summary>
        /// &lt;parameterName&gt; is replaced by the option name before matching. The name must come
        /// right after a dash or slash, any spaces, colons or quotes after it are skipped, and the
        /// value group takes word characters, spaces and path or URL punctuation. The value must be
        /// followed by a space, a quote or the end. Example: app.exe /licpath:C:\Lic gives C:\Lic.
        /// </summary>
        private const string CmdLineExpressionTemplate =
            @"(?<=[-{1,2}|\/])(?<name><parameterName>)[ |:|""]*(?<value>[\w|.|?|=|&|+| |:|\/|\\]*)(?=[ |""]|$)";

        private readonly ISystemIO systemIO;
        private readonly IFileSystemService fileSystem;
        private readonly IEnvironment environment;
        /// <summary>
        /// One entry for each RanorexFile value, all filled in the constructor; TryGetFilePath
        /// looks entries up with the indexer, so a value without an entry throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<RanorexFile, ProbeOrderList> probeOrder =
            new Dictionary<RanorexFile, ProbeOrderList>();

        private RanorexPathService(ISystemIO systemIO, IFileSystemService fileSystem, IEnvironment environment)
        {
            this.systemIO = systemIO.CheckNotNull("systemIO");
            this.fileSystem = fileSystem.CheckNotNull("fileSystem");
            this.environment = environment.CheckNotNull("environment");

            // The version-independent config is both read from and created in the bin folder only.
            DefineFile(RanorexFile.RanorexVersionIndependentConfig)
                .WithDefaultPlace(BinFolder)
                .WithProbeOrder(BinFolder)
                .WithFile(string.Format(UserConfigFileNameFormat, string.Empty));

            // Per-version config, for example RanorexConfig9.xml for major 9; it is read from bin
            // and then roaming AppData, and created in roaming AppData.
            DefineFile(RanorexFile.RanorexConfig)
                .WithDefaultPlace(AppDataRoaming)
                .WithProbeOrder(BinFolder, AppDataRoaming)
                .WithFile(string.Format(UserConfigFileNameFormat, RanorexEnvironment.RanorexVersion.Major));

            // Read-only list of config names from the current major version down to 3, for example
            // 5, 4, 3 for major 5. There is no default place, so asking for its create path throws
            // NotSupportedException.
            DefineFile(RanorexFile.AllSupportedRanorexConfigFiles)
                .WithProbeOrder(BinFolder, AppDataRoaming)
                .WithFileOrder(RanorexFileVersionTemplate.AsArray(UserConfigFileNameFormat, RanorexEnvironment.RanorexVersion))
                .WithProbeStrategy(ProbeMode.IterateFolderFirst);

            // This must run after both the master and backup entries are defined, because the
            // fallback reads both and builds the master's create path. It touches the disk while
            // the service is being built.
            if (RanorexEnvironment.IsBeta == false)
                AddFallbackRule(RanorexFile.RanorexConfig, RanorexFile.AllSupportedRanorexConfigFiles);

            DefineFile(RanorexFile.RanorexUIConfig)
                .WithDefaultPlace(AppDataRoaming)
                .WithProbeOrder(BinFolder, AppDataRoaming)
                .WithFile(string.Format(UiConfigFileNameFormat, RanorexEnvironment.RanorexVersion.Major));

            DefineFile(RanorexFile.AllSupportedRanorexUIConfigFiles)
                .WithProbeOrder(BinFolder, AppDataRoaming)
                .WithFileOrder(RanorexFileVersionTemplate.AsArray(UiConfigFileNameFormat, RanorexEnvironment.RanorexVersion))
                .WithProbeStrategy(ProbeMode.IterateFolderFirst);

            if (RanorexEnvironment.IsBeta == false)
                AddFallbackRule(RanorexFile.RanorexUIConfig, RanorexFile.AllSupportedRanorexUIConfigFiles);

            // Each WithProbeOrder call adds to the folders already set, so the order is the
            // licpath option, then the environment variable, then bin, then ProgramData. The
            // lambdas run at once, so the command line and variable are read only once, during
            // construction.
            DefineFile(RanorexFile.RanorexLicenseFile)
                .WithDefaultPlace(ProgramData)
                .WithProbeOrder(() => GetFolderFromCmdLine(LicenseFileLocationCmdLineParam))
                .WithProbeOrder(() => GetFolderFromEnvVar(LicenseFileLocationEnvVar))
                .WithProbeOrder(BinFolder, ProgramData)
                .WithFile(RanorexLicenseFileName);

            // Same folder order as the license file, but with two candidate names and the
            // IterateFileFirst strategy.
            DefineFile(RanorexFile.RanorexLicenseManagerFile)
                .WithDefaultPlace(ProgramData)
                .WithProbeOrder(() => GetFolderFromCmdLine(LicenseMangagerFileLocationCmdLineParam))
                .WithProbeOrder(() => GetFolderFromEnvVar(LicenseMangagerFileLocationEnvVar))
                .WithProbeOrder(BinFolder, ProgramData)
                .WithFileOrder(RanorexLicenseManagerFileName, RanorexLicenseManagerFileNameInSolution)
                .WithProbeStrategy(ProbeMode.IterateFileFirst);
        }

        /// <summary>
        /// Executing assembly folder with a trailing x64 folder removed, for example C:\App\x64
        /// becomes C:\App\.
        /// </summary>
        private string BinFolder
        {
            get { return RemoveLastFolderIfPresent(systemIO.ExecutingAssemblyDirectory, "x64"); }
        }

        private string AppDataRoaming
        {
            get { return systemIO.GetEnvironmentFolder(Environment.SpecialFolder.ApplicationData).Value; }
        }

        /// <summary>
        /// Machine-wide CommonApplicationData folder, the default place for both license files.
        /// </summary>
        private string ProgramData
        {
            get { return systemIO.GetEnvironmentFolder(Environment.SpecialFolder.CommonApplicationData).Value; }
        }

        public Opt<string> TryGetExistingFilePath(RanorexFile file)
        {
            return TryGetFilePath(file, PathMode.Read);
        }

        /// <summary>
        /// Returns path to Ranorex file that file in Read mode. If no existing file is
        /// found, a Create mode path is returned instead.
        /// </summary>
        /// <param name="file"><see cref="RanorexFile"/> to return file for.</param>
        public string GetExistingOrCreateFilePath(RanorexFile file)
        {
            // When the read probe finds nothing, this falls back to the create path. For entries
            // without a default place, such as the AllSupported lists, that fallback throws
            // NotSupportedException from DefaultPath.
            return TryGetExistingFilePath(file)
                .UnwrapOrElse(() => GetCreateFilePath(file));
        }

        /// <summary>
        /// Returns path to Ranorex file included in file paths probing algorithm (both Ranorex
        /// version dependent and version independent).
        /// </summary>
        /// <exception cref="FileNotFoundException">Thrown if Ranorex file does not exist.</exception>
        /// <param name="file"><see cref="RanorexFile"/> to return file for.</param>
        public string GetExistingFilePath(RanorexFile file)
        {
            var file_path = TryGetExistingFilePath(file);
            // A missing file becomes a FileNotFoundException that names the enum value, for
            // example "Could not find RanorexLicenseFile."
            if (file_path.HasValue == false)
                throw new FileNotFoundException(string.Format("Could not find {0}.", file.ToString()));
            return file_path.Unwrap();
        }

        /// <summary>
        /// Returns the path at which the preferred Ranorex file version is created,
        /// i.e. the file name within the default location.
        /// </summary>
        /// <param name="file"><see cref="RanorexFile"/> to return file for.</param>
        public string GetCreateFilePath(RanorexFile file)
        {
            // For entries without a default place, DefaultPath throws NotSupportedException before
            // this check is reached.
            var files = TryGetFilePath(file, PathMode.Create);
            if (files.HasValue == false)
                throw new InvalidOperationException(string.Format("No default path defined for '{0}'.", file.ToString()));
            
            return files.Value;
        }

        internal static IRanorexPathService CreateDefault()
        {
            // Wires in the concrete system, file system and environment services.
            return new RanorexPathService(new SystemIO(), new FileSystemService(), new RxEnvironment());
        }

        internal static IRanorexPathService Create(ISystemIO io, IFileSystemService fileSystem, IEnvironment environment)
        {
            return new RanorexPathService(io, fileSystem, environment);
        }

        private Opt<string> TryGetFilePath(RanorexFile file, PathMode mode)
        {
            return probeOrder[file].Probe(mode);
        }

        private ProbeOrderList DefineFile(RanorexFile file)
        {
            // Stores a new list and returns it for the chained With calls; Dictionary.Add throws
            // if the same file is defined twice.
            var list = new ProbeOrderList(file, fileSystem);
            probeOrder.Add(file, list);
            return list;
        }

        private void AddFallbackRule(RanorexFile master, RanorexFile backup)
        {
            // When the master file is not found, this searches the backup list and copies the
            // first hit to the master's create path; the result is discarded, so only the copy
            // matters. Example: with no RanorexConfig9.xml but RanorexConfig8.xml in roaming
            // AppData, RanorexConfig8.xml is copied to AppData\RanorexConfig9.xml, and the source
            // file stays in place.
            TryGetExistingFilePath(master).OrElse(() =>
                          TryGetExistingFilePath(backup).Map(existing =>
                          {
                              fileSystem.File.Copy(
                                existing.ToAbsoluteFilePath(),
                                GetCreateFilePath(master).ToAbsoluteFilePath());
                              return existing;
                          }));
        }

        /// <summary>
        /// Read searches folders for an existing file; Create returns the default location without
        /// checking the disk.
        /// </summary>
        private enum PathMode
        {
            Create,
            Read
        }

        private static class RanorexFileVersionTemplate
        {
            public static string[] AsArray(string f, Version v)
            {
                return FromString(f, v).ToArray();
            }

            /// <summary>
            /// Yields the template formatted with each major version from the current one down to
            /// 3, so major 4 gives the names for 4 and 3, and major 2 or lower gives nothing.
            /// </summary>
            public static IEnumerable<string> FromString(string fileTemplate, Version currentVersion)
            {
                for (var m = currentVersion.Major; m > 2; m--)
                    yield return string.Format(fileTemplate, m);
            }
        }

        /// <summary>
        /// Chained description of where one RanorexFile may live. The With methods only set fields,
        /// and Probe reads them, so folders and names must be set before the first Probe. WithFile
        /// and WithProbeStrategy return void and so end a chain.
        /// </summary>
        private sealed class ProbeOrderList
        {
            private readonly IFileSystemService fileSystem;
            private readonly RanorexFile file;

            /// <summary>
            /// Rebuilt on every WithProbeOrder call, with the earlier folders first.
            /// </summary>
            private CascadingDirectories probeDirs;
            /// <summary>
            /// Null marks the file as read-only; DefaultPath then throws.
            /// </summary>
            private string defaultDir;
            /// <summary>
            /// Candidate names in search order; the first one is the name of the created file.
            /// </summary>
            private IEnumerable<string> fileAliases;
            /// <summary>
            /// Strategy used when WithProbeStrategy is never called.
            /// </summary>
            private ProbeMode mode = ProbeMode.IterateFolderFirst;

            public ProbeOrderList(RanorexFile file, IFileSystemService fileSystem)
            {
                this.fileSystem = fileSystem.CheckNotNull("fileSystem");
                this.file = file;
            }

            private string DefaultPath
            {
                get
                {
                    if (defaultDir == null)
                        throw new NotSupportedException(string.Format("{0} is readonly. There is no default create location specified.",
                            file.ToString()));

                    // Example: C:\ProgramData joined with Ranorex3.lic gives
                    // C:\ProgramData\Ranorex3.lic.
                    return Path.Combine(defaultDir, fileAliases.First());
                }
            }

            public ProbeOrderList WithDefaultPlace(string path)
            {
                this.defaultDir = path;
                return this;
            }

            public ProbeOrderList WithProbeOrder(params string[] readOrder)
            {
                SetProbingDirectories(readOrder);
                return this;
            }

            /// <summary>
            /// Calls each provider now, not at probe time, and drops results that are null, empty
            /// or whitespace, so an unset variable or option adds no folder.
            /// </summary>
            public ProbeOrderList WithProbeOrder(params Func<string>[] directoryProvider)
            {
                var directories = new List<string>();
                foreach (var provider in directoryProvider)
                {
                    var dir = provider();
                    if (String.IsNullOrWhiteSpace(dir) == false)
                        directories.Add(dir);
                }
                SetProbingDirectories(directories.ToArray());
                return this;
            }

            public void WithFile(string file)
            {
                WithFileOrder(file);
            }

            public ProbeOrderList WithFileOrder(params string[] files)
            {
                fileAliases = files;
                return this;
            }

            public void WithProbeStrategy(ProbeMode mode)
            {
                this.mode = mode;
            }

            /// <summary>
            /// Create ignores the disk and the strategy. Read hands the names and strategy to
            /// CascadingDirectories, and any PathMode value other than Create is treated as Read.
            /// </summary>
            public Opt<string> Probe(PathMode mode)
            {
                switch (mode)
                {
                    case PathMode.Create:
                        return DefaultPath.ToOpt();

                    case PathMode.Read:
                    default:
                        return probeDirs.GetFile(fileAliases, this.mode);
                }
            }

            private void SetProbingDirectories(string[] directories)
            {
                // Adds the new folders after the existing ones instead of replacing them.
                if (probeDirs != null)
                    directories = probeDirs.Directories.Concat(directories).ToArray();

                probeDirs = new CascadingDirectories(fileSystem, directories);
            }
        }

        /// <summary>
        /// Splits on the directory separator, drops empty parts, and compares the last part with
        /// folder, ignoring case. On a match, the other parts are joined again with a trailing
        /// separator; otherwise the path comes back unchanged. Example: C:\Prog\Bin\x64\ becomes
        /// C:\Prog\Bin\, while C:\Prog\Bin stays as it is.
        /// </summary>
        private string RemoveLastFolderIfPresent(string path, string folder)
        {
            var split = path.Split(Path.DirectorySeparatorChar).Where(s => s != String.Empty).ToList();

            if (split.Last().ToLowerInvariant() != folder.ToLowerInvariant())
                return path;

            split.Remove(split.Last());
            return split.Aggregate((a, b) => a + Path.DirectorySeparatorChar + b) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// A null or blank result is dropped by WithProbeOrder, so an unset variable adds no
        /// folder.
        /// </summary>
        private string GetFolderFromEnvVar(string variable)
        {
            return environment.GetEnvironmentVariable(variable);
        }

        /// <summary>
        /// Builds the regex for this option name and returns the value group of the match, or null
        /// when nothing matches. Any exception, including one thrown by the regex, also returns
        /// null, so a malformed command line cannot stop construction. An empty value is later
        /// dropped as blank.
        /// </summary>
        private string GetFolderFromCmdLine(string parameter)
        {
            try
            {
                var expr = CmdLineExpressionTemplate.Replace("<parameterName>", parameter);
                var match = Regex.Match(environment.CommandLine, expr);
                if (match.Success == false)
                    return null;

                return match.Groups["value"].Value;
            }
            catch (Exception) { return null; }
        }
    }
}
