/*
 * Design-time conflict resolution view model that reports an attribute modify/modify conflict with
 * a fixed progress value and a sample conflict view model; resolving completes at once with a null
 * result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Tools.Logic.Merging;
using Ranorex.Tools.ViewModels.Implementations.Runtime;
using Ranorex.Tools.ViewModels.Interfaces;

namespace Ranorex.Tools.ViewModels.Implementations.DesignTime
{
   /// <exclude/>
   internal sealed class ConflictResolutionVmDesignTime : IConflictResolutionVm
   {
      #region Construction

      public ConflictResolutionVmDesignTime()
      {
      }

      #endregion

      #region Properties

      public ICommand ResolveCommand { get; }
      public ConflictType ConflictType => ConflictType.AttributeModifyModify;
      public IConflictVm ConflictVm => new ConflictVmDesignTime();
      public UserResolution SelectedResolution
      {
         get
         {
            // ConflictVm builds a new ConflictVmDesignTime on every access, so this reads the
            // first entry of a freshly created list, and gets null if that list is empty.
            return ConflictVm.Resolutions
                             .FirstOrDefault();
         }
         set
         {
            
         }
      }

      public int Progress
      {
         get
         {
            return 3;
         }
         set
         {
            
         }
      }

      #endregion

      #region Methods

      public Task<MergeResult<Libs.Xml.XmlNode>> ResolveConflictsAsync()
      {
         // The task is already completed, so awaiting callers continue synchronously and receive a
         // null merge result.
         return Task.FromResult<MergeResult<Libs.Xml.XmlNode>>( null );
      }

      public FileType FileType { get; }

      #endregion
   }
}
