// Stand-in of the IDE framework fork's source-control file status (ICSharpCode.SharpDevelop, not served): the states
// the add-ins name.
namespace ICSharpCode.SharpDevelop.SourceControl
{
    public enum StatusKind
    {
        Unknown,
        Normal,
        New,
        Added,
        AddedInWorkingDirectory,
        CheckedIn,
        CheckedOut,
        CheckedOutModified,
        Conflict,
        Deleted,
        LocalModification,
        LocalModificationNotModified,
        Merged,
        Missing,
        Modified,
        NotStaged,
        NotVersioned,
        ReadOnly,
        TakenForAdd,
        TakenForEdit,
        UpToDate,
        Updated
    }
}
