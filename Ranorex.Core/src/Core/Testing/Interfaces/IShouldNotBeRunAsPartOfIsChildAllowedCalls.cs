namespace Ranorex.Core.Testing.Interfaces
{
    /// <summary>
    /// Marks a child strategy that is skipped when checking whether an entry that is still
    /// placed elsewhere (e.g. while moving it) may be inserted.
    /// </summary>
    internal interface IShouldNotBeRunAsPartOfIsChildAllowedCalls
    {
    }
}
