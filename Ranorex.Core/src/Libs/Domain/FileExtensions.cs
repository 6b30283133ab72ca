/*
 * Declares the product's file extensions in two forms: string constants without a leading dot, and
 * typed FileExtension values that add the dot to a CIString. A dictionary then maps display names
 * to report extensions for the two report kinds, "Report" and "Zipped report"; it lists neither
 * the JUnit nor the data extension.
 */
using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Libs.Domain
{
    /// <summary>
    /// File extensions of the files the product reads and writes (without leading dot unless
    /// typed as <see cref="FileExtension"/>).
    /// </summary>
    public static class FileExtensions
    {
        public const string ReportExtension = "rxlog";
        public const string ReportDataExtension = "data";
        public const string ZippedReportExtension = "rxzlog";
        /// <summary>
        /// The value is the general "xml" extension, so matching on it alone cannot tell a JUnit
        /// report from any other XML file.
        /// </summary>
        public const string JUnitReportExtension = "xml";
        public const string RecordingExtension = "rxrec";
        public const string SnapshotExtension = "rxsnp";
        public const string RepositoryExtension = "rxrep";
        public const string TestSuiteExtension = "rxtst";
        public const string ModuleGroupTableExtension = "rxtmg";
        public const string SolutionExtension = "rxsln";
        public const string ImageResourceExtension = "rximg";
        public const string ImageBlobExtension = "rximgres";
        public const string CodeGenCacheExtension = "rxcache";
        public const string VisualStudioSolution = "sln";
        public const string CSharpProject = "csproj";
        public const string VisualBasicProject = "vbproj";

        /// <summary>
        /// Built from VisualStudioSolution, so this value is ".sln", not the "rxsln" of
        /// SolutionExtension.
        /// </summary>
        public static readonly FileExtension Solution = new FileExtension(new CIString("." + VisualStudioSolution));
        public static readonly FileExtension SolutionSettings = new FileExtension(new CIString(".rxsettings"));
        public static readonly FileExtension TestSequence = new FileExtension(new CIString(".rxtsq"));

        /// <summary>The report file kinds: display name and extension.</summary>
        public static readonly IDictionary<string, string> SupportedReportExtensions = new Dictionary<string, string>
        {
            { "Report", ReportExtension },
            { "Zipped report", ZippedReportExtension },
        };
    }
}
