namespace Ranorex.Core.Telemetry
{
  internal enum LicenseType
  {
    /// <summary>
    /// Default case, license with runtime restrictions
    /// </summary>
    Default,
    /// <summary>
    /// Runtime free license, like Evaluation, Executiononly, EducationUse...
    /// </summary>
    NonLicensed,
    /// <summary>
    /// A released tool; sent as in the default case
    /// </summary>
    Release,
    /// <summary>
    /// A tool that names no licence type; sent as in the default case
    /// </summary>
    None,
    /// <summary>
    /// The studio (its IDE add-in); sent as in the default case
    /// </summary>
    Team
  }
}
