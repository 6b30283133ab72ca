/*
 * Builds the view model for one conflict. It holds the resolutions a user may pick, each wrapped
 * in a UserResolution, and a ComparisonVm that shows the conflicting content.
 */
using System.Collections.Generic;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Mvvm;
using Ranorex.Tools.ViewModels.Interfaces;
using Ranorex.Tools.ViewModels.Interfaces.Factories;
using Ranorex.Tools.Services;
using Ranorex.Tools.Utils.Input;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    internal sealed class ConflictVm : ViewModel, IConflictVm
    {
        
        public ConflictVm(MergeConflict<XmlNode> conflict, IEnumerable<ConflictResolution> conflictResolutions,
            IDiffPartVmFactory diffPartVmFactory, IConfiguration<MergerSettings> config, AppInput appInput)
        {
            // Fail, Continue and NotNeeded are excluded, and every other value counts as
            // user-choosable.
            bool IsUserResolution(ConflictResolution r)
            {
                switch (r)
                {
                    case ConflictResolution.Fail:
                    case ConflictResolution.Continue:
                    case ConflictResolution.NotNeeded:
                        return false;
                    default:
                        return true;
                }
            }

            this.Resolutions = new List<UserResolution>();
            // Input order and any duplicates are kept. A null sequence throws here. An empty
            // sequence, or one holding only excluded values, leaves Resolutions empty.
            foreach (var resolution in conflictResolutions)
                if (IsUserResolution(resolution))
                    this.Resolutions.Add(new UserResolution(resolution));
            this.ComparisonVm = new ComparisonVm(conflict, diffPartVmFactory, config, appInput);
        }

        public IComparisonVm ComparisonVm { get; }

        public List<UserResolution> Resolutions { get; }
    }
}
