/*
 * Tells the help page whether it is shown because of invalid input rather than an explicit help
 * request.
 */
using Ranorex.Common.Validation;
using Ranorex.Mvvm;
using Ranorex.Tools.ViewModels.Interfaces;
using Ranorex.Tools.Utils.Input;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    internal sealed class HelpViewModel : ViewModel, IHelpViewModel
    {
        public HelpViewModel(AppInput appInput)
        {
            appInput.CheckNotNull(nameof(appInput));
            // Invalid input with help also requested gives false.
            this.AreParamsInvalid = !appInput.IsValid && !appInput.HelpRequested;
        }

        public bool AreParamsInvalid { get; private set; }
    }
}
