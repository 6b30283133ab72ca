using Ranorex.Common;
using Ranorex.Common.Types;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Unresolved comes first, so it equals default(ResolveResult) and marks a result that was
    /// never set. Reordering the members changes their numeric values.
    /// </summary>
    public enum ResolveResult
    {
        // do nothing (sanity value)
        Unresolved,

        // conflict succussfully resolved
        OK,

        // conflict was cancelled by the user
        Cancel
    }

    /// <summary>
    /// Specifies the selection type returned by the conflict resolution window
    /// </summary>
    public enum ResolveSelectionType
    {
        // No selection has been made, default value 
        None,

        // Link embedded repo to existing one 
        LinkRepository,

        // Create a copy of the embedded repo (or simply just use embedded) 
        CopyRepository,

        // creates a SharedRepo file out of the embedded resource 
        EmbedRepository,

        // Merge contents of repositories
        MergeRepository,
    }
}
