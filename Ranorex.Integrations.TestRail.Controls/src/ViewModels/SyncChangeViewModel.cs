/*
 * Holds the name of one changed item as a bindable view model, so the result lists can display it.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using Mvvm;

    internal class SyncChangeViewModel : ViewModel
    {
        private string name;

        public SyncChangeViewModel(string name)
        {
            Name = name;
        }

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value, nameof(name));
        }
    }
}
