/*
 * Serializable recording-setup data: desktop application paths with arguments, and lists of
 * applications and URLs gathered in ModelData under a fixed Key string.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Controls.Models
{
  [Serializable]
  public sealed class DesktopAppInfo
  {
    public string Path { get; set; } = string.Empty;
    public string Arguments { get; set; } = string.Empty;
  }

  [Serializable]
  public sealed class ModelData
  {
    internal static readonly string Key = "NewRecordingModelData";

    /// <summary>
    /// Both lists start empty, so callers can add entries without null checks.
    /// </summary>
    public ModelData()
    {
      Applications = new List<DesktopAppInfo>();
      Urls = new List<string>();
    }

    public List<DesktopAppInfo> Applications { get; set; }
    public List<string> Urls { get; set; }
  }
}
