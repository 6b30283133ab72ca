/*
 * Stops synchronization when two or more test suites in a Ranorex solution share a
 * StudioIdentifier. ValidateDuplicateTestSuites collects every suite across all projects and
 * groups them by identifier. If any group has more than one member, it logs a detailed report and
 * throws an InvalidOperationException with a short list of file names. Nothing is returned; a
 * normal return means no duplicates were found.
 */
using NLog;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Core.Testing;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    internal static class SynchronizationValidator
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public static void ValidateDuplicateTestSuites(RxSolution rxSolution)
        {
            // Input validation
            rxSolution.CheckNotNull(nameof(rxSolution));

            // Suites from every project are flattened into one list, so a shared identifier is
            // caught across projects as well as within one project.
            List<RxTestSuite> allTestSuites = [.. rxSolution.RxProjects.SelectMany(p => p.TestSuites)];

            // Group test suites by StudioIdentifier
            List<IGrouping<SuperId, RxTestSuite>> duplicateGroups = allTestSuites
                .GroupBy(ts => ts.StudioIdentifier)
                .Where(g => g.Count() > 1)
                .ToList();

            // Check if duplicates exist
            if (duplicateGroups.Any())
            {
                // Build detailed error message
                StringBuilder errorBuilder = new StringBuilder();
                errorBuilder.AppendLine("==========================================================================");
                errorBuilder.AppendLine("DUPLICATE TEST SUITE IDENTIFIERS DETECTED");
                errorBuilder.AppendLine("==========================================================================");
                errorBuilder.AppendLine();
                errorBuilder.AppendLine($"Solution: {rxSolution.Name}");
                errorBuilder.AppendLine($"Solution Path: {rxSolution.FilePath}");
                errorBuilder.AppendLine($"Total Test Suites: {allTestSuites.Count}");
                errorBuilder.AppendLine($"Duplicate Test Suite Ids: {duplicateGroups.Count}");
                errorBuilder.AppendLine();

                // List all affected file paths
                List<string> affectedFilePaths = [];

                // Detail each duplicate group
                foreach (IGrouping<SuperId, RxTestSuite> group in duplicateGroups)
                {
                    // Each group header states how many suites share the id; three suites with the
                    // same id print "appears 3 times" and are numbered [1] to [3].
                    errorBuilder.AppendLine($"Duplicate Test Suite ID: {group.Key} (appears {group.Count()} times)");

                    int index = 1;
                    foreach (RxTestSuite suite in group)
                    {
                        errorBuilder.AppendLine($"  [{index}] Test Suite: '{suite.Name}'");
                        // File details are written only for suites whose StudioData is a
                        // TestSuite. Other suites add no path, so if no duplicate has such data,
                        // the file list in the exception is empty.
                        if (suite.StudioData is TestSuite testSuite)
                        {
                            errorBuilder.AppendLine($"      File: {testSuite.FileName}");
                            errorBuilder.AppendLine($"      Suite ID: {testSuite.Id}");
                            errorBuilder.AppendLine($"      Run Config: {testSuite.SelectedRunConfig?.Name ?? "N/A"}");
                            affectedFilePaths.Add(testSuite.FileName);
                        }

                        errorBuilder.AppendLine();
                        index++;
                    }
                }

                // Log error details
                logger.Error(errorBuilder.ToString());

                // Create concise exception message with file paths
                List<string> uniqueFilePaths = [.. affectedFilePaths.Distinct()];
                // Paths are deduplicated and reduced to file names. With three or fewer unique
                // paths, all are listed; with five, the first two are listed followed by "and 3
                // more".
                string filePathsString = uniqueFilePaths.Count <= 3
                    ? string.Join(", ", uniqueFilePaths.Select(f => Path.GetFileName(f)))
                    : $"{string.Join(", ", uniqueFilePaths.Take(2).Select(f => Path.GetFileName(f)))} and {uniqueFilePaths.Count - 2} more";

                // The exception is thrown after logging, so the full report is in the log even
                // though the message stays short.
                throw new System.InvalidOperationException(
                    $"Cannot synchronize solution '{rxSolution.Name}' - duplicate test suite identifiers detected in files: {filePathsString}. Check the log for detailed information.");
            }
        }
    }
}
