/*
 * Implements IAdoCommand as the entry point to the integration's dialogs. It resolves the API,
 * credential, property and settings-store services from Locator and hands them to view models. It
 * opens either the full wizard as a modal dialog or the connection view alone in a modeless
 * window. It also exposes which assembly and module name the wizard belongs to, and where the
 * settings file is stored.
 */
using System.Reflection;
using System.Windows;
using Ranorex.Common.Types;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.ADO;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Integrations.ADO.DataStore;
using Ranorex.Integrations.ADO.ViewModels;
using Ranorex.Integrations.ADO.Views;
using Ranorex.Integrations.Services;
using static Ranorex.Libs.Services;

namespace Ranorex.Integrations.ADO;

internal class AdoCommand : IAdoCommand
{
    public bool StartWizard(Window owner)
    {
        try
        {
            // The wizard resolves the settings store under the registration key
            // "KeepVariablesADODataStore", while StartLogInView resolves the unnamed registration.
            var viewModel =
                new WizardViewModel(
                    (IDataStore<AdoSettingsDto>)Locator.GetInstance(typeof(IDataStore<AdoSettingsDto>),
                        "KeepVariablesADODataStore"),
                    (ICredentialsService)Locator.GetInstance(typeof(ICredentialsService)),
                    (IAdoApi)Locator.GetInstance(typeof(IAdoApi)),
                    (IPropertyService)Locator.GetInstance(typeof(IPropertyService)));
            var view = new WizardView(viewModel, owner);
            // ShowDialog blocks until the wizard closes, so FinishedSuccessfully is read only
            // after the user has finished or cancelled.
            view.ShowDialog();
            return viewModel.FinishedSuccessfully;
        }
        catch
        {
            // Any exception, whether thrown while resolving services or while the dialog runs, is
            // reported to the caller only as false.
            return false;
        }
    }

    public void StartLogInView(Window owner)
    {
        // Only the connection page's view model is built here, outside the wizard, so nothing
        // reads its Continue result.
        var viewModel = ConfigureAdoConnectionViewModel.GetViewModelForSignInDialog(
            Locator.GetInstance(typeof(IAdoApi)) as IAdoApi,
            Locator.GetInstance(typeof(ICredentialsService)) as ICredentialsService,
            (IDataStore<AdoSettingsDto>)Locator.GetInstance(typeof(IDataStore<AdoSettingsDto>)),
            Locator.GetInstance(typeof(IPropertyService)) as IPropertyService);
        var view = new WizardConfigureAdoConnectionView { DataContext = viewModel };
        var window = new Window
        {
            Content = view,
            SizeToContent = SizeToContent.WidthAndHeight,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            Owner = owner
        };
        // Show is modeless, so this method returns as soon as the window appears, with no result.
        window.Show();
    }

    public Assembly GetAdoModuleAssembly()
    {
        return typeof(WizardViewModel).Assembly;
    }

    public string GetAdoModuleName()
    {
        // The name is the literal "WizardViewModel", produced by nameof.
        return nameof(WizardViewModel);
    }

    public AbsoluteFilePath GetStoreFilePath()
    {
        // The cast requires the registered store to be an AdoDataStore; any other implementation
        // throws InvalidCastException.
        return ((AdoDataStore)Locator.GetInstance(
            typeof(IDataStore<AdoSettingsDto>))).StoreFilePath;
    }
}
