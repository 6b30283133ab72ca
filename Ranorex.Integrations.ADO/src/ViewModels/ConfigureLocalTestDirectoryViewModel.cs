/*
 * Backs a wizard page that holds a local test directory path, with its title taken from a resource
 * string. The path setter raises a property-change notification so a bound view refreshes.
 * GetViewModel returns a new instance seeded with the given path.
 */
using Ranorex.Common.Types;
using Ranorex.Mvvm.ViewModels.Navigation;

using Ranorex.Integrations.ADO.Resources;

namespace Ranorex.Integrations.ADO.ViewModels
{
    internal class ConfigureLocalTestDirectoryViewModel : NextWizardPageViewModel
    {
        public ConfigureLocalTestDirectoryViewModel(string defaultFilePath)
        {
            SelectedFilePath = defaultFilePath;
        }

        /// <summary>
        /// The path keeps its field initializer value here, so it reads as an empty string rather
        /// than null.
        /// </summary>
        public ConfigureLocalTestDirectoryViewModel() {}

        public override Name Title { get; } = new Name(ADOIntegrationResources.ConfigureLocalTestCaseDir);

        public string SelectedFilePath
        {
            get { return selectedFilePath; }
            set
            {
                // The value is stored as given, including null, and the notification is raised
                // even when the value is unchanged.
                selectedFilePath = value;
                this.OnPropertyChanged(nameof(SelectedFilePath));
            }
        }
        private string selectedFilePath = string.Empty;


        internal static ConfigureLocalTestDirectoryViewModel GetViewModel(string filePath)
        {
            return new ConfigureLocalTestDirectoryViewModel(filePath);
        }
    }
}
