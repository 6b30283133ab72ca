namespace Ranorex.Controls
{
  /// <summary>
  /// A selected entry of an editor and its index.
  /// </summary>
  public struct SelectedData
  {
    public int Index { get; set; }

    public object Data { get; set; }
  }
}
