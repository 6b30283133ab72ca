namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    /// <summary>
    /// Which operation the wizard's result page reports on.
    /// </summary>
    internal enum ResultMode
    {
        Sync,
        Import,
        Export
    }
}
