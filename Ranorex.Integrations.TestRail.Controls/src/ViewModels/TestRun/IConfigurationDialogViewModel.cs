namespace Ranorex.Integrations.TestRail.Controls.ViewModels.TestRun
{
    using System;

    /// <summary>
    /// What the test-run configuration dialog takes as its data context.
    /// </summary>
    internal interface IConfigurationDialogViewModel
    {
        event EventHandler RequestClose;
    }
}
