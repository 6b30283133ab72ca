// Stand-in of the IDE framework's project item type (ICSharpCode.SharpDevelop, not served): the MSBuild item name.
using System;

namespace ICSharpCode.SharpDevelop.Project
{
    public struct ItemType : IEquatable<ItemType>
    {
        public static readonly ItemType Compile = new ItemType("Compile");
        public static readonly ItemType None = new ItemType("None");
        public static readonly ItemType Content = new ItemType("Content");
        public static readonly ItemType Folder = new ItemType("Folder");
        public static readonly ItemType Reference = new ItemType("Reference");
        public static readonly ItemType ProjectReference = new ItemType("ProjectReference");

        public ItemType(string itemName)
        {
            ItemName = itemName;
        }

        public string ItemName { get; }

        public bool Equals(ItemType other) => string.Equals(ItemName, other.ItemName, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => obj is ItemType other && Equals(other);

        public override int GetHashCode() => (ItemName ?? "").ToLowerInvariant().GetHashCode();

        public static bool operator ==(ItemType a, ItemType b) => a.Equals(b);

        public static bool operator !=(ItemType a, ItemType b) => !a.Equals(b);

        public override string ToString() => ItemName;
    }
}
