using System;
using System.ComponentModel;
using Ranorex.Core.Repository;

namespace Ranorex.Controls
{
  /// <summary>
  /// A description provider for <see cref="RepositoryEntry"/>: the entries of a repository opened read-only
  /// show their properties read-only.
  /// </summary>
  public class RepositoryEntryDescriptionProvider : TypeDescriptionProvider
  {
    private static readonly TypeDescriptionProvider defaultTypeProvider =
      TypeDescriptor.GetProvider(typeof(RepositoryEntry));

    public RepositoryEntryDescriptionProvider()
      : base(defaultTypeProvider)
    {
    }

    public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
    {
      var td = base.GetTypeDescriptor(objectType, instance);

      if (instance is not RepositoryEntry entry)
        return td;

      return new ReadOnlyWhenTypeDescriptor(td, () => entry.Owner != null && entry.Owner.IsReadOnly);
    }
  }
}
