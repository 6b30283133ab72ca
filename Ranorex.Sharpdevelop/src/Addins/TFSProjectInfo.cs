using System;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Addins
{
  /// <summary>
  /// Source control project info of a solution bound to TFS through the Scc entries of its solution file;
  /// name and local path are read from those entries.
  /// </summary>
  public class TFSProjectInfo : SCCProviderProjectInfo
  {
    public TFSProjectInfo(Solution solution)
    {
      User = Environment.UserName;
    }
  }
}
