/*
 * Design-time conflict view model that holds a sample comparison and the resolution list returned
 * by GetStrategies, both set once in the constructor.
 */
using System.Collections.Generic;
using Ranorex.Tools.ViewModels.Interfaces;
using Ranorex.Tools.ViewModels.Implementations.Runtime;
using static Ranorex.Tools.ViewModels.Implementations.Runtime.MagicMergerEnumExtensions;

namespace Ranorex.Tools.ViewModels.Implementations.DesignTime
{
   public sealed class ConflictVmDesignTime : IConflictVm
   {
      #region Construction

      public ConflictVmDesignTime()
      {
         // GetStrategies comes in through the static using, so it is called without a type prefix.
         Resolutions = GetStrategies();
         ComparisonVm = new ComparisonVmDesignTime();
      }

      #endregion

      #region Properties

      public IComparisonVm ComparisonVm { get; }
      public List<UserResolution> Resolutions { get; }

      #endregion
   }
}
