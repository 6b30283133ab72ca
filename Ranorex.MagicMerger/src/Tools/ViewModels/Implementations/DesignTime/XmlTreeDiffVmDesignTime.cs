/*
 * Empty design-time class with only a parameterless constructor.
 */
namespace Ranorex.Tools.ViewModels.Implementations.DesignTime
{
   /// <exclude/>
   public sealed class XmlTreeDiffVmDesignTime
   {
      #region Construction

      public XmlTreeDiffVmDesignTime()
      {
      }

      #endregion
   }
}
