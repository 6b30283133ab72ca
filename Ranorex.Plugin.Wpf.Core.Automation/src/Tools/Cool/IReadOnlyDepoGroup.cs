using System;
using System.Collections.Generic;
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Tools.Cool
{
  /// <summary>
  /// The members of a group of dependency objects that are shown as one element.
  /// </summary>
  internal interface IReadOnlyDepoGroup
  {
    Guid Handle { get; }

    DependencyObject Leader { get; }

    IEnumerable<DependencyObject> Roots { get; }

    IEnumerable<DependencyObject> MembersInOrder { get; }

    IEnumerable<KeyValuePair<DependencyObject, LeafType>> Leafs { get; }

    bool Contains(DependencyObject value);
  }
}
