// Stand-in of the IDE framework fork's source-control file status (ICSharpCode.SharpDevelop, not served): the states
// the add-ins name.
namespace ICSharpCode.SharpDevelop.SourceControl
{
    [System.Flags]
    public enum StatusKind
    {
        Unknown = 0,
        Normal = 1 << 0,
        New = 1 << 1,
        Added = 1 << 2,
        AddedInWorkingDirectory = 1 << 3,
        CheckedIn = 1 << 4,
        CheckedOut = 1 << 5,
        CheckedOutModified = 1 << 6,
        Conflict = 1 << 7,
        Deleted = 1 << 8,
        LocalModification = 1 << 9,
        LocalModificationNotModified = 1 << 10,
        Merged = 1 << 11,
        Missing = 1 << 12,
        Modified = 1 << 13,
        NotStaged = 1 << 14,
        NotVersioned = 1 << 15,
        ReadOnly = 1 << 16,
        TakenForAdd = 1 << 17,
        TakenForEdit = 1 << 18,
        UpToDate = 1 << 19,
        Updated = 1 << 20
    }
}
