/*
 * Provides an MSBuild task that turns the Dir path into an absolute directory, using Base as the
 * root, and writes the result to Absolute; it returns true whenever the conversion completes.
 */
using Microsoft.Build.Utilities;
using Microsoft.Build.Framework;
using Ranorex.Common.Types;

namespace Ranorex.MSBuildTasks
{
  public sealed class ToAbsoluteDirTask : Task
  {
    [Required]
    public string Base { get; set; }

    [Required]
    public string Dir { get; set; }

    [Output]
    public string Absolute { get; set; }

    public override bool Execute()
    {
      var dir = DirPath.FromString(Dir);
      var rootDir = AbsoluteDirPath.FromString(Base);
      var res = dir.ToAbsolute(rootDir);

      Absolute = res.Value;
      return true;
    }
  }
}
