/*
 * Contract for a wizard page: its title, an optional continue action name, its error state, and
 * its activate, back and continue steps.
 */
using System.ComponentModel;
using Ranorex.Common.Types;

namespace Ranorex.Mvvm.ViewModels.Navigation
{
    /// <summary>
    /// A page of the <see cref="NextWizardViewModel"/>.
    /// </summary>
    public interface INextWizardPageViewModel : INotifyPropertyChanged
    {
        Name Title { get; }

        Opt<Name> ContinueActionName { get; }

        bool HasError { get; }

        void Activate();

        void Back();

        ContinueAction Continue();
    }
}
