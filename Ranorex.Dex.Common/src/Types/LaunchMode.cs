using System;

namespace Ranorex.Dex.Common.Types;

/// <summary>
/// The launch mode of the shutdown event.
/// </summary>
[Flags]
public enum LaunchMode {
  Never = 0x0,
  LaunchOnLogon = 0x1,
  RecentAgentExited = 0x2,

  Both = 0x3
}

/// <summary>
/// Showing the reason for the launch of the shutdown event.
/// </summary>
public enum LaunchReason {
  Logon,
  Restart
}
