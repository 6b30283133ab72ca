using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.SourceControl;

namespace Ranorex.Addins
{
  public class SCCProviderProjectInfo
  {
    public SCCProviderProjectInfo()
    {
      ProjectName = string.Empty;
      LocalPath = string.Empty;
      AuxPath = string.Empty;
      User = string.Empty;
    }

    public SCCProviderProjectInfo(Solution solution, string user) : this()
    {
      User = user;
      LocalPath = solution.Directory;
    }

    public SCCProviderProjectInfo(Solution solution, string user, SCCProviderInfo providerInfo)
      : this(solution, user)
    {
      ProviderInfo = providerInfo;
    }

    /// <summary>
    /// Gets or sets the project's name.
    /// </summary>
    public string ProjectName
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the project's local path.
    /// </summary>
    public string LocalPath
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the project's auxiliary path.
    /// </summary>
    public string AuxPath
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the project's source control provider extended info.
    /// </summary>
    public SCCProviderInfo ProviderInfo
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the project's user.
    /// </summary>
    public string User
    {
      get;
      set;
    }
  }
}
