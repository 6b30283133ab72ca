/*
 * Supplies fixed sample values for a diff part at design time: Name and Text return constant
 * strings, and OpenFileCommand is never assigned, so it reads as null.
 */
using Ranorex.Mvvm.Commands;
using Ranorex.Tools.ViewModels.Interfaces;

namespace Ranorex.Tools.ViewModels.Implementations.DesignTime
{
   /// <exclude/>
   public sealed class BaseDiffPartVmDesignTime : IDiffPartVm
   {
      #region Construction

      public BaseDiffPartVmDesignTime()
      {
      }

      #endregion

      #region Properties

      public string Name => "PerformLoginOnStartPage";
      public string Text => "This will be Xml";

      #endregion

      #region Methods

      public DelegateCommand OpenFileCommand { get; }

      #endregion
   }
}
