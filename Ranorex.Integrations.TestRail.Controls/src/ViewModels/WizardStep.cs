namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    /// <summary>
    /// The wizard's steps, in the order the step bar shows them.
    /// </summary>
    internal enum WizardStep
    {
        Welcome,
        Connection,
        DataRefernece,
        Synchronization,
        Result
    }
}
