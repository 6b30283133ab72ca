namespace Ranorex.Plugin.Wpf.Core.Tools.Cool
{
  /// <summary>
  /// How a group member ends the group: a plain leaf, a leaf whose children partly belong to the group, or one
  /// whose children are all left out.
  /// </summary>
  internal enum LeafType
  {
    Leaf,
    Partial,
    Complete
  }
}
