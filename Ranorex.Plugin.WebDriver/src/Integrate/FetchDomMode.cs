namespace Ranorex.Plugin.Integrate
{
    /// <summary>
    /// When a document's dom is fetched.
    /// </summary>
    public enum FetchDomMode
    {
        WhenChanged,
        Always
    }
}
