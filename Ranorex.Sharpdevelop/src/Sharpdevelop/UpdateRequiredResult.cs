using System;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Enum for specifing different levels of validating a state of a
    /// shared repository file
    /// </summary>
    public enum UpdateRequiredResult
    {
        // Update is definitely required
        Yes,

        // Update is definitely not required
        No,

        // A hash check has to be performed to find out
        // if an update on the shared repository file is required
        PrimaryHashCheckRequired,

        // Only code hash check is required (cheaper) since the primary
        // hash is identical
        CodeHashCheckRequired,

        // Full text comparison is required (most expensive check)
        // This might happen when a shared repo file is not properly formatted
        // e.g. is missing the [HASH=XYZ] tags. Very unlikely scenario.
        FullTextCompareRequired,

        // The code file which is derived from the current shared repo is not (yet) in project
        CodeFileNotInProject,
    }
}
