/*
 * Maps a file's extension, without its leading dot, to a new coach for that file type. Unknown
 * extensions get one shared coach that never reports anything, and HasCoachForExtension depends on
 * that shared instance's identity.
 */
using System.IO;
using Ranorex.Libs.Domain;

namespace Ranorex.Sharpdevelop.Coach;

internal static class CoachFactory
{
    public static IFileCoach CreateFileCoach(string filename)
    {
        var extension = Path.GetExtension(filename).TrimStart('.');
        if (extension == FileExtensions.RecordingExtension)
            return new RecordingCoach(filename);
        if (extension == FileExtensions.TestSuiteExtension)
            return new TestSuiteCoach(filename);
        if (extension == FileExtensions.RepositoryExtension)
            return new RepositoryCoach(filename);
        return NoCoach;
    }

    public static bool HasCoachForExtension(string filename)
    {
        // Compares by reference against the single NoCoach instance, so only an unmatched
        // extension yields false. A matching coach is built here only to be discarded.
        return CreateFileCoach(filename) != NoCoach;
    }

    public static IFileCoach NoCoach { get; } = new NoCoach();

}
