namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    /// <summary>
    /// The wizard's page list, as the pages see it: a page appends the pages that follow it and
    /// takes them out again when the user moves back.
    /// </summary>
    internal interface IWizardPageSource
    {
        void AddPages(params WizardBaseViewModel[] pages);

        void RemovePages<TWizardPage>();
    }
}
