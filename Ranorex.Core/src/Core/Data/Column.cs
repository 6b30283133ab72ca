using System;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// A column of a data connector's table (its name; the values are in the <see cref="Row"/>s).
    /// </summary>
    public sealed class Column
    {
        /// <summary>Creates a column with the given name.</summary>
        public Column(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            Name = name;
        }

        /// <summary>Creates a column with the given name that belongs to the given collection.</summary>
        public Column(string name, ColumnCollection owner)
            : this(name)
        {
            Owner = owner;
        }

        /// <summary>Gets the column name.</summary>
        public string Name { get; }

        /// <summary>Gets the collection the column belongs to.</summary>
        public ColumnCollection Owner { get; internal set; }

        /// <summary>Gets the index of the column in its collection, or -1.</summary>
        public int Index
        {
            get { return Owner == null ? -1 : Owner.IndexOf(this); }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
