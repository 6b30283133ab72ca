/*
 * Design-time comparison view model that wires up sample Mine, Base and Theirs diff parts and
 * offers two data formats. Its settable properties only store values and highlighting does
 * nothing, so bindings work without any merge data.
 */
using Ranorex.Tools.ViewModels.Implementations.Runtime;
using Ranorex.Tools.ViewModels.Interfaces;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Common.Types;
using Ranorex.Tools.ViewModels.Interfaces.Factories;
using System.Collections.Generic;
using static Ranorex.Tools.ViewModels.Interfaces.Factories.DiffType;

namespace Ranorex.Tools.ViewModels.Implementations.DesignTime
{
   internal sealed class ComparisonVmDesignTime: IComparisonVm
   {
      #region Construction

      /// <summary>
      /// Each part gets its own new sample instance, created once here because the getters are
      /// read-only.
      /// </summary>
      public ComparisonVmDesignTime()
      {
         Mine = new MineDiffPartVmDesignTime();
         Base = new BaseDiffPartVmDesignTime();
         Theirs = new TheirsDiffPartVmDesignTime();
      }

      #endregion

      #region Properties

      public IDiffPartVm Mine { get; }
      public IDiffPartVm Theirs { get; }
      public IDiffPartVm Base { get; }
      public ConflictResolution SelectedResolution { get; set; }
      public bool HasSelection { get; set; }

      #endregion

      #region Methods

      public void HighlightSelectedDiffPart( Opt<UserResolution> resolutionOpt )
      {
      }

      public DiffType DataFormat { get; set; }
      /// <summary>
      /// This is an iterator: each enumeration yields Structural and then Tree, in that order, and
      /// never offers Text.
      /// </summary>
      public IEnumerable<DiffType> AvailableDataFormats
      {
         get
         {
            yield return Structural;
            yield return DiffType.Tree;
         }
      }

      #endregion
   }
}
