/*
 * Wizard contract that adds a cancel command and the next button's label to the base page view
 * model.
 */
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Types;
using System.Windows.Input;

using Ranorex.Dex.Client.ViewModels;
namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface IFirstRunWizardViewModel : IPageViewModel
    {

        ICommand CommandCancel { get; }
        string NextText { get; }
    }
}
