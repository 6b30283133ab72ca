namespace Ranorex.Core.Repository
{
  /// <summary>
  /// A UI for the RepoBrowser
  /// </summary>
  internal interface IRepositoryEditorView
  {
    void OnRepositoryChanged();
  }
}
