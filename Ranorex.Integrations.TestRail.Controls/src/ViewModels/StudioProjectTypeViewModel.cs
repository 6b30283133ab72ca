/*
 * Wraps a StudioProjectType for a selection list. The display name is looked up in the wizard
 * resources under the enum member's name, so CSharp reads the entry named CSharp.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using Ranorex.Integrations.TestRail.Controls.Resources;
    using Ranorex.Integrations.TestRail.Core.Synchronization;
    using Ranorex.Mvvm;

    internal class StudioProjectTypeViewModel : ViewModel
    {
        private StudioProjectType type;

        public StudioProjectTypeViewModel(StudioProjectType type)
        {
            Type = type;
        }

        public StudioProjectType Type
        {
            get
            {
                return type;
            }

            set
            {
                SetProperty(ref type, value);
            }
        }

        public string Name => TestRailWizardResources.ResourceManager.GetString(type.ToString());
    }
}
