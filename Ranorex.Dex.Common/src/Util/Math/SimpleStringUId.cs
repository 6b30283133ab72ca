using System;

namespace Ranorex.Dex.Common.Util.Math;

/// <summary>
/// Unique ids as plain strings, usable in file names.
/// </summary>
public static class SimpleStringUId {
  public static string Create () {
    return Guid.NewGuid().ToString("N");
  }
}
