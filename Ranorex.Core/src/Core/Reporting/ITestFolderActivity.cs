namespace Ranorex.Core.Reporting
{
  /// <summary>Interface that describes a folder activity node (start or end) during running a test case or folder.</summary>
  public interface ITestFolderActivity : IActivity
  {
    /// <summary>Name of folder (root or smart folder).</summary>
    string FolderName { get; }
  }
}
