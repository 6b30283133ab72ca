/*
 * Design-time conflict dialog view model whose current page is a sample conflict resolution view
 * model; showing a conflict and setting the page have no effect.
 */
using System;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Tools.ViewModels.Interfaces;

// ReSharper disable once CheckNamespace
namespace Ranorex.Tools.ViewModels.Implementations.DesignTime
{
   public sealed class ConflictDialogVmDesignTime : IConflictDialogVm, ICanTriggerClose
   {
      /// <summary>
      /// Starts with an empty delegate, so raising it needs no null check even when nothing has
      /// subscribed.
      /// </summary>
      public event EventHandler CloseRequested = delegate { };

      /// <exclude/>
      public object CurrentPage
      {
         get
         {
            // Builds a new instance on every read, so two reads never return the same object.
            return new ConflictResolutionVmDesignTime();
         }
         set
         {
            
         }
      }

      public void ShowConflict( MergeConflict<XmlNode> conflict, System.Collections.Generic.IEnumerable<ConflictResolution> conflictResolutions, ConflictResolution defaultResolution )
      {
      }

      #region Construction

      public ConflictDialogVmDesignTime()
      {
      }

      #endregion
   }
}
