namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    /// <summary>
    /// How grave a message of the wizard is; chooses its icon and colour.
    /// </summary>
    internal enum Severity
    {
        Info,
        Warning,
        Error
    }
}
