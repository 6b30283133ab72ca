/*
 * Enumerates three host modes with fixed values 0, 1 and 2: stand-alone, and Studio with or
 * without a project.
 */
namespace Ranorex.Controls
{
  public enum HostMode
  {
    StandAlone = 0,
    StudioWithProject = 1,
    StudioWithoutProject = 2,
  }
}
