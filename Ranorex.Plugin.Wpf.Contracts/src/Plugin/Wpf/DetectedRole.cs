namespace Ranorex.Plugin.Wpf
{
  using Ranorex.Core.Contracts;
  using System;

  /// The role detected for a specific WPF Control and its remoting capability.
  public struct DetectedRole : IEquatable<DetectedRole>
  {
    /// <summary>
    /// Default for elements whose role could not be determined; it passes the WPF role through
    /// unchanged.
    /// </summary>
    public static readonly DetectedRole Unknown = new DetectedRole(RanorexRole.Unknown, WpfRoleSelection.Passthrough);

    public readonly RanorexRole RanorexRole;
    public readonly WpfRoleSelection WpfRole;

    public DetectedRole(RanorexRole ranorexRole, WpfRoleSelection wpfRole)
    {
      RanorexRole = ranorexRole;
      WpfRole = wpfRole;
    }

    /// <summary>
    /// Same as the constructor with WpfRoleSelection.Passthrough, which leaves the WPF role
    /// unchanged.
    /// </summary>
    public static DetectedRole Passthrough(RanorexRole role) => new DetectedRole(role, WpfRoleSelection.Passthrough);

    public static DetectedRole Custom(RanorexRole role, WpfRoleSelection wpfRole) => new DetectedRole(role, wpfRole);

    /// Compare a to this value.
    public override bool Equals(object obj) => obj is DetectedRole && Equals((DetectedRole)obj);

    /// Hash code for comparison dictionaries
    public override int GetHashCode() => HashHelper.HashCode(RanorexRole, WpfRole);

    /// <summary>
    /// Prints as Role{ranorexRole,wpfRole}; the doubled braces produce literal braces.
    /// </summary>
    public override string ToString() => $"Role{{{RanorexRole},{WpfRole}}}";


    /// Compare a to this value.
    public bool Equals(DetectedRole other) => RanorexRole == other.RanorexRole && WpfRole == other.WpfRole;
  }
}
