namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// The result of a dom fetch.
    /// </summary>
    internal enum DomFetchResult
    {
        Invalid,
        Unchanged,
        New,
        Valid
    }
}
