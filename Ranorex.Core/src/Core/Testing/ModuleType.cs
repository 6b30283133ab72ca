using System.Linq;

namespace Ranorex.Core.Testing
{
  /// <summary>
  /// Used to tell one module type from the other.
  /// </summary>
  public enum ModuleType
	{
		/// <summary>Module type could not be detected.</summary>
    Unknown=0,
    /// <summary>Module type Recording.</summary>
    Recording,
    /// <summary>Module type User Code.</summary>
    UserCode,
    /// <summary>Module type Group Module.</summary>
    Group,
    /// <summary>Module of a class defined outside the solution's projects (a referenced assembly).</summary>
    ExternalDefined,
    /// <summary>Recording module whose recording is detached from its code.</summary>
    DetachedRecorderModule,
  }
}
