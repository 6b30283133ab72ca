namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    /// <summary>
    /// The direction chosen on the data reference page.
    /// </summary>
    internal enum TestRailDataReferenceType
    {
        Unknown,
        Import,
        Export
    }
}
