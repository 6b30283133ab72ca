/*
 * Builds a zip of a test suite's directory tree in a per-process temp folder for publishing.
 * Update stores the executable, generates a package name from the host name, the executable name
 * and a unique id, and reports whether test suite files are found. Pack, run on the thread pool by
 * PackAsync, repeats those checks and removes an old zip of the same name. It then zips the
 * filtered files while reporting progress. Filtering drops logs, reports, data files and media
 * folders, but adds back report template files that sit beside a View.rxlog. DeletePackage removes
 * both the zip and its folder.
 */
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Common.Util.Math;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Ranorex.Dex.Components.TestExecution.Steps;

internal class TestSuitePacker : ITestSuitePacker
{
    private readonly IFileSystemService fileSystem;
    private readonly IArchiveIO archive;
    private readonly INetworkService network;
    private readonly Interval<MsgProgress> interval;
    private static readonly List<FileExtension> backListExtenstions = new() { FileExtension.FromString(".rxlog"), FileExtension.FromString(".data"), FileExtension.FromString(".data_tmp"), FileExtension.FromString(".rxzlog") };
    private static readonly List<string> blackListPathEndsWith = new() { ".junit.xml" };
    private static readonly List<string> blackListFileNameContains = new() { "RanorexReport" };
    /// <summary>
    /// These are matched anywhere in the file's directory path, so C:\suite\images_01\a.png is
    /// excluded.
    /// </summary>
    private static readonly List<string> blackListFolderStartsWith = new() { "images_", "videos_", "snapshots_" };
    protected AbsoluteFilePath executable;

    public Opt<FileName> PackageName { get; private set; }
    /// <summary>
    /// Reads PackageName.Value, so this is meaningful only after a name has been created.
    /// </summary>
    private AbsoluteFilePath PackagePath => PackageDir / PackageName.Value;
    /// <summary>
    /// Recomputed on each access; the process id keeps concurrent processes from sharing a package
    /// folder.
    /// </summary>
    private AbsoluteDirPath PackageDir => fileSystem.TempPath / DirName.FromString("Ranorex Packages") / DirName.FromString(System.Diagnostics.Process.GetCurrentProcess().Id.ToString());

    public TestSuitePacker(AbsoluteFilePath executable, Interval<MsgProgress> interval, IFileSystemService fileSystem, IArchiveIO archive, INetworkService network)
    {
        this.fileSystem = fileSystem.CheckNotNull(nameof(fileSystem));
        this.archive = archive.CheckNotNull(nameof(archive));
        this.network = network.CheckNotNull(nameof(network));
        this.interval = interval;
        Update(executable);
    }

    /// <summary>
    /// Returns false when no name was created or no suite files are found, letting a caller decide
    /// before packing.
    /// </summary>
    public bool Update(AbsoluteFilePath executable)
    {
        this.executable = executable;
        PackageName = CreateNewZipName();
        return PackageName.HasValue && HasTestSuiteFiles();
    }

    public Task<AbsoluteFilePath> PackAsync(ITaskProgress<JobProgress> progress)
    {
        return Task.Run(() => Pack(progress));
    }

    public void DeletePackage()
    {
        fileSystem.DeleteFileIfExists(PackagePath);
        fileSystem.DeleteDirectoryIfExists(PackageDir);
    }

    private AbsoluteFilePath Pack(ITaskProgress<JobProgress> progress)
    {
        var sourceLocation = executable.Directory;
        // Pack checks the same conditions as Update but throws, since a zip cannot be produced
        // without them.
        if (!PackageName.HasValue)
            throw new IOException("Could not create package to publish.");

        if (!HasTestSuiteFiles())
            throw new IOException($"No test suite files found in {sourceLocation}.");

        var zipLocation = PackagePath;

        interval.Apply(progress, 0, "Clean up");

        // Removes a leftover zip with the same path before a new one is written.
        fileSystem.DeleteFileIfExists(zipLocation);

        interval.Apply(progress, 10, "Create Package");

        fileSystem.EnsureDirectoryExists(PackageDir);

        CreatePackage(sourceLocation, zipLocation, progress);

        interval.Apply(progress, 100, "Package Created");

        return zipLocation;
    }

    private void CreatePackage(AbsoluteDirPath sourceLocation, AbsoluteFilePath zipLocation, ITaskProgress<JobProgress> progress)
    {
        var files = GetFiles(sourceLocation).ToList();
        if (files.Count == 0) throw new IOException($"No files to pack in {sourceLocation}.");

        // Per-file progress spans 10 to 100; with 10 files, inc is 9 and reports read 10, 19, …,
        // 91, truncated to int.
        const float subProgressInit = 10;
        float subProgress = subProgressInit;
        float inc = (100 - subProgressInit) / files.Count;
        // Handed to ZipFiles as a per-file callback; it reports the current value before advancing
        // it.
        Action<AbsoluteFilePath> file = f =>
        {
            progress.Report(JobProgress.From($"Packing {f.File}", (int)subProgress));
            subProgress += inc;
        };

        archive.ZipFiles(sourceLocation, zipLocation, files, file);
    }

    protected IEnumerable<AbsoluteFilePath> GetFiles(AbsoluteDirPath sourceLocation)
    {
        return Filter(fileSystem.Directory.GetFiles(sourceLocation, Pattern.MatchAny, SearchOption.AllDirectories));
    }

    private bool HasTestSuiteFiles()
    {
        try
        {
            // Any exception during the search counts as no test suite files.
            return fileSystem.FindTestSuiteFiles(executable).Any();
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Joins the files that pass the blacklist with the template files; the HashSet drops files
    /// that appear in both.
    /// </summary>
    private static IEnumerable<AbsoluteFilePath> Filter(IEnumerable<AbsoluteFilePath> files)
    {
        var filtered = new List<AbsoluteFilePath>();
        filtered.AddRange(FilterBlacklist(files));
        filtered.AddRange(FindCustomReportFiles(files));
        return new HashSet<AbsoluteFilePath>(filtered);
    }

    /// <summary>
    /// The file-name check is case-sensitive, but the path-ending check lowercases first, so
    /// "Results.JUnit.xml" is excluded as well.
    /// </summary>
    private static IEnumerable<AbsoluteFilePath> FilterBlacklist(IEnumerable<AbsoluteFilePath> files) => files
               .Where(f => !backListExtenstions.Contains(f.File.Extension))
               .Where(f => blackListFileNameContains.TrueForAll(n => !f.File.Name.Value.Contains(n)))
               .Where(f => blackListFolderStartsWith.TrueForAll(d => !f.Directory.Value.Contains(d)))
               .Where(f => blackListPathEndsWith.TrueForAll(end => !f.Value.ToLowerInvariant().EndsWith(end)))
               .ToList();

    /// <summary>
    /// Virtual so a subtype can supply another name; this version always returns a value.
    /// </summary>
    virtual protected Opt<FileName> CreateNewZipName()
    {
        AbsoluteDirPath packageDirectory = fileSystem.TempPath;
        var packageFileName = CreateZipName(executable.File.Name, network);
        AbsoluteFilePath.WithPath(packageDirectory).AndFile(packageFileName);
        return Opt.From(packageFileName);
    }

    /// <summary>
    /// For host "PC1", this yields "PC1_&lt;executable name&gt;_&lt;unique id&gt;.zip".
    /// </summary>
    private static FileName CreateZipName(CIString n, INetworkService network) => FileName.FromString($"{network.HostName}_{n}_{Ranorex.Dex.Common.Util.Math.SimpleStringUId.Create()}.zip");

    /// <summary>
    /// For every directory holding a View.rxlog, it restores the four listed files from that same
    /// directory. These are the files the blacklist drops by the .rxlog extension or by the
    /// "RanorexReport" name, for example C:\suite\tpl\RanorexReport.css.
    /// </summary>
    private static IEnumerable<AbsoluteFilePath> FindCustomReportFiles(IEnumerable<AbsoluteFilePath> files)
    {
        var templateFiles = new HashSet<AbsoluteFilePath>();
        var whitelistInTemplateDir = new List<string> { "RanorexReport.css", "RanorexReport.png", "RanorexReport.xsl", "View.rxlog" };
        //actually this is a list of files we want to include
        //select directories
        files.Where(f => f.File.Value == "View.rxlog").Select(f => f.Directory).ToList()
            //use to sort template files
            .ForEach(d => files.Where(file => d == file.Directory && whitelistInTemplateDir.Contains(file.File.Value)).ToList()
            //add to hashset
            .ForEach(f => templateFiles.Add(f)));
        return templateFiles;
    }
}
