/*
 * Collects the settings for a parallel run: the test suite file, the options passed to the test
 * executable, and the output directory. The output directory is resolved once in the constructor
 * from the suite's location.
 */
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Tools;

internal sealed class ParallelRunOptions
{
    internal static readonly DirName DefaultOutputDirectory = "parallelRuns".ToDirName();

    public ParallelRunOptions(AbsoluteFilePath testSuite,
                              Opt<DirPath> outputDirectory,
                              IList<Name> testExecutableOptions)
    {
        TestSuite = testSuite.CheckNotNull(nameof(testSuite));
        // testSuite has already been null-checked on the previous line, so GetOutputDirectory can
        // safely read its Directory.
        OutputDirectory = GetOutputDirectory(testSuite, outputDirectory);
        TestExecutableOptions = testExecutableOptions.CheckNotNull(nameof(testExecutableOptions));
    }

    public AbsoluteFilePath TestSuite { get; }

    public AbsoluteDirPath OutputDirectory { get; }

    public IList<Name> TestExecutableOptions { get; }

    /// <summary>
    /// There are three cases. With no directory, the result is "parallelRuns" beside the suite. An
    /// absolute path is used as given. A relative path is resolved against the suite's directory,
    /// so suite C:\t\s.rxtst with "out" gives C:\t\out.
    /// </summary>
    private static AbsoluteDirPath GetOutputDirectory(AbsoluteFilePath testSuite,
                                                      Opt<DirPath> outputDirectory)
    {
        if (!outputDirectory.HasValue)
        {
            return testSuite.Directory / DefaultOutputDirectory;
        }

        if (outputDirectory.Value.IsAbsolute)
        {
            return outputDirectory.Value.ToAbsolute();
        }

        return testSuite.Directory / outputDirectory.Value.Value.ToRelativeDirPath();
    }
}
