namespace Ranorex.Core.Repository
{
  /// <summary>
  /// Different reference screenshot store modes
  /// </summary>
  public enum RefScreenshotStoreMode
  {
    /// <summary>
    /// Normal mode. The referencescreenshot is inside the repository
    /// </summary>
    Include,
    /// <summary>
    /// The referencescreenshot is set inside the repository, but only stored inside the accompanying media file
    /// </summary>
    IncludeUnflushed,
    /// <summary>
    /// The referencescreenshot location is kept as a relative path to the external file,
    /// and the referencescreenshot is only stored in the mediafile.
    /// </summary>
    Omit
  }
}
