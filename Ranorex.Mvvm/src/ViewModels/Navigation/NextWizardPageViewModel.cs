/*
 * Base for wizard pages: Activate and Back do nothing, no custom continue label is given, and
 * Continue always moves to the next page. Derived pages supply Title and override the rest as
 * needed.
 */
using Ranorex.Common.Types;
using System.Runtime.CompilerServices;

namespace Ranorex.Mvvm.ViewModels.Navigation
{
    public abstract class NextWizardPageViewModel : ViewModel, INextWizardPageViewModel
    {
        protected NextWizardPageViewModel()
        {

        }

        public abstract Name Title { get; }

        public virtual Opt<Name> ContinueActionName => Opt<Name>.None;

        public virtual void Activate()
        {
            
        }
        public virtual void Back()
        {

        }

        public virtual ContinueAction Continue() => ContinueAction.GoToNextPage;
    }
}
