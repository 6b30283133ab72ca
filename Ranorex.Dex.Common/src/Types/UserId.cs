/*
 * Builds a result's identity from a network service: NetworkName is always the host name, while
 * DisplayName depends on the chosen Type.
 */
using System;

using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Common.Types
{
  /// <summary>
  /// Class that represents the identification/display name for a reported result.
  /// </summary>
  public sealed class UserId : IUserId
  {
    public enum Type
    {
      HostName = 0,
      UserName,
      Combined,
    }

    public Name DisplayName { get; }
    public Name NetworkName { get; }

    public UserId(INetworkService network, Type t)
    {
      this.NetworkName = network.HostName;

      switch (t)
      {
        case Type.HostName:
          DisplayName = network.HostName;
          break;

        case Type.UserName:
          DisplayName = network.GetUserDisplayName();
          break;

        case Type.Combined:
          // Combined yields "user display name@host name"; a Type value outside the three cases
          // leaves DisplayName null.
          DisplayName = new Name($"{network.GetUserDisplayName ()}@{NetworkName}");
          break;
      }            
    }
  }
  
}
