/*
 * Provides fixed sample values for the Theirs diff part at design time: constant Name and Text
 * strings, and an OpenFileCommand that is never assigned and reads as null.
 */
using Ranorex.Mvvm.Commands;
using Ranorex.Tools.ViewModels.Interfaces;

namespace Ranorex.Tools.ViewModels.Implementations.DesignTime
{
   /// <exclude/>
   public sealed class TheirsDiffPartVmDesignTime : IDiffPartVm
   {
      #region Construction

      public TheirsDiffPartVmDesignTime()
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
