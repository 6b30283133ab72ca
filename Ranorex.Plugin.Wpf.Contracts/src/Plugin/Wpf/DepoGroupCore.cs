/*
 * Names the group object, leader and member id attributes twice: once bare, and once with
 * DepoMapCore's dependency-property prefix in front. The prefixed forms are built once, when the
 * class initializes.
 */
namespace Ranorex.Plugin.Wpf
{
  internal static class DepoGroupCore
  {
    internal static readonly string GroupObjectIdAttribute = "GroupObjectId";
    internal static readonly string GroupLeaderIdAttribute = "GroupLeaderId";
    internal static readonly string GroupMemberIdsAttribute = "GroupMemberIds";

    internal static readonly string GroupObjectIDAttributeName = DepoMapCore.RanorexDependencyPropertyPrefix + GroupObjectIdAttribute;
    internal static readonly string GroupLeaderIDAttributeName = DepoMapCore.RanorexDependencyPropertyPrefix + GroupLeaderIdAttribute;
    internal static readonly string GroupMemberIdsAttributeName = DepoMapCore.RanorexDependencyPropertyPrefix + GroupMemberIdsAttribute;
  }
}
